using System;

namespace TelveTro.Common.Controls.CommonShell {
    /// <summary>
    /// Controls the restore behavior of the goto tools.
    /// </summary>
    public interface IGotoToolsController {
        void SetRestoreInformationOnCheckedItem();
        void SetSpecialMementoBehavior();
    }

    /// <summary>
    /// Information needed to restore a work item.
    /// </summary>
    public interface IMemento {
        Type WorkItemType { get; }
        string CommandName { get; }
    }

    /// <summary>
    /// Implemented by work items that can be restored from a memento.
    /// </summary>
    public interface IMementoWorkItem {
        string Title { get; }
        /// <summary>
        /// GetRestorationInformation yields the IMemento that Restore takes back. It carries only a
        /// work item type and a command name.
        /// </summary>
        IMemento GetRestorationInformation();
        void Restore(IMemento memento);
    }

    /// <summary>
    /// Implemented by views that can save their record.
    /// </summary>
    public interface ISaveableView {
        bool SaveRecord();
    }
}
