/*
 * Maps each of four contact types to an icon that is loaded once, when the class is first used,
 * and hands that same stored instance to every caller.
 */
using System.Collections.Generic;
using System.Drawing;
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.Practice.Images;

public static class ContactTypeImage {

    #region Private Methods

    static Image LoadImage(string imageName) => Loader.LoadImage(imageName, ResourceLoader.ImageTypes.Default);

    #endregion

    #region Public Methods

    [CanBeNull]
    public static Image GetContactTypeImage(ContactType type) {
        // Unmapped types, and entries whose load returned null, both give null; the returned Image
        // is shared, so disposing it affects every later caller.
        if (_imageMap.TryGetValue(type, out var image)) {
            return image;
        }

        return null;
    }

    #endregion

    #region Private Fields

    static readonly Dictionary<ContactType, Image> _imageMap = new() {
        {
            ContactType.Client, LoadImage("SetupClients")
        }, {
            ContactType.Staff, LoadImage("SetupStaff")
        }, {
            ContactType.Office, LoadImage("SetupOffices")
        }, {
            ContactType.Standalone, LoadImage("SetupStandaloneContact")
        }
    };

    #endregion

}
