/*
 * Describes an integration document: sending application and user, an optional UTC timestamp, a
 * content type and its typed contents.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Integration
{
    public interface IIntegrationDocument<TContent>
    {
        string ApplicationID { get; }
        string UserID { get; }
        DateTime? DateTimeUtc { get; }
        string ContentType { get; }
        IEnumerable<TContent> Contents { get; }
    }
}
