/*
 * Exposes the event classes an implementer records, as a read-only sequence.
 */
using System.Collections.Generic;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    public interface IEventRecorder
    {
        IEnumerable<EventClassType> EventClasses { get; }
    }
}
