/*
 * Maps five interaction types to icons, loading all of them once at class initialization and
 * returning the stored instance on each lookup.
 */
using System.Collections.Generic;
using System.Drawing;
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.Practice.Images;

public static class InteractionIcons {

    #region Private Methods

    static Image LoadImage(string imageName) => Loader.LoadImage(imageName, ResourceLoader.ImageTypes.Default);

    #endregion

    #region Public Methods

    [CanBeNull]
    public static Image GetImage(InteractionType type) {
        if (_imageMap.TryGetValue(type, out var image)) {
            return image;
        }

        return null;
    }

    #endregion

    #region Private Fields

    /// <summary>
    /// Each image comes from Loader.LoadImage, which hands out its own clone of the cached copy, so
    /// this map holds instances private to this class; a missing resource leaves a null value here.
    /// </summary>
    static readonly Dictionary<InteractionType, Image> _imageMap = new() {
        {
            InteractionType.Email, LoadImage("ActionsAddEmail")
        }, {
            InteractionType.Note, LoadImage("ActionsAddNote")
        }, {
            InteractionType.PhoneCall, LoadImage("ActionsAddPhoneCall")
        }, {
            InteractionType.PhoneMessage, LoadImage("ActionsAddPhoneMessage")
        }, {
            InteractionType.FileTransfer, LoadImage("FileTransferInteraction")
        }
    };

    #endregion

}
