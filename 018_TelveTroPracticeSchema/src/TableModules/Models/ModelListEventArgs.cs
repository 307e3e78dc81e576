/*
 * Event data carrying a ModelList of T and a Cancel flag that handlers can set.
 */
using System;
using TelveTro.Common.Models;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    public class ModelListEventArgs<T> : EventArgs
        where T : ModelBase
    {
        public ModelList<T> ModelList { get; set; }
        public bool Cancel { get; set; }
    }
}
