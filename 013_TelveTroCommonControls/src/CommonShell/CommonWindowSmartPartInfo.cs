/*
 * Window smart part info extended with a string-keyed settings dictionary exposed as Keys; the
 * same instance is returned each time, so callers change it in place.
 */
using System.Collections.Generic;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.WinForms;

namespace TelveTro.Common.Controls.CommonShell
{
    public class CommonWindowSmartPartInfo : WindowSmartPartInfo
    {
        private readonly Dictionary<string, object> _settings = new Dictionary<string, object>();
        public IDictionary<string, object> Keys
        {
            get
            {
                return _settings;
            }
        }
    }
}
