using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.ObjectBuilder;

namespace TelveTro.Common.Controls.Cab {
    // This callback method is used to call the published methods. Wraps
    // exceptions in an unative way.
    internal delegate void CommonEventTopicFireDelegate(object sender, EventArgs e,
        List<Exception> exceptions,
        TraceSource traceSource);
}
