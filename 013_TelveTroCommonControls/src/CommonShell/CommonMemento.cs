/*
 * Memento holding a work item type, fixed at construction, and a settable command name.
 */
using System;

namespace TelveTro.Common.Controls.CommonShell
{
    public class CommonMemento : IMemento
    {
        public CommonMemento(Type workItemType) { WorkItemType = workItemType; }
        public Type WorkItemType{get; private set;}
        public string CommandName{get; set;}
    }
}
