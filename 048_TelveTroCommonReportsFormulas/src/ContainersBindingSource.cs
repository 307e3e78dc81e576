using System;
using System.Drawing;

namespace TelveTro.Common.Reports.Formulas {
  /// <summary>
  /// Delegate that has an <see cref="IFormulaContainer"/> parameter.
  /// </summary>
  /// <param name="sender">Object raising the event.</param>
  /// <param name="e">EventArgs that contain information about the event raised.</param>
  public delegate void ContainerEventHandler(object sender, ContainerEventArgs e);

  /// <summary>
  /// Delegate that has parameters for a container and its previous value.
  /// </summary>
  /// <param name="sender">Object raising the event.</param>
  /// <param name="e">EventArgs that contain information about the event raised.</param>
  public delegate void ContainerValueChangedEventHandler(object sender, ContainerValueChangedEventArgs e);

  /// <summary>
  /// Specifies that this object is a reference to a container.
  /// </summary>
  public interface IContainerReference : IReferencesContainers {
    /// <summary>
    /// Value correlates to an object that implements the <see cref="IFormulaContainer"/> interface, but only if
    /// exactly one container is referenced.  If no containers or more than one container is being referenced,
    /// then this value should be <c>null</c>.
    /// </summary>
    IFormulaContainer ReferencedContainer {
      get;
    }
  }

  /// <summary>
  /// Specifies that this object has a foreground color that could be interpreted and used by a GUI.
  /// </summary>
  public interface IContainsColor {
    /// <summary>
    /// Foreground color.
    /// </summary>
    Color ForeColor {
      get;
    }
  }

  /// <summary>
  /// Specifies that this object has a <see cref="FormatBase"/> property that could be interpreted and used by a GUI.
  /// </summary>
  public interface IContainsFormat {
    /// <summary>
    /// Instance of <see cref="FormatBase"/>.  Can be <c>null</c>.
    /// </summary>
    FormatBase Format {
      get;
    }
  }

  /// <summary>
  /// Specifies that this object has a value that could be interpreted and used by a GUI.
  /// </summary>
  public interface IContainsValue {
    /// <summary>
    /// Some value that could be used by a GUI.  Example could be to set the initial value of a textbox
    /// used in a GUI.  Nulls and empty strings are allowed.
    /// </summary>
    object ContainedValue {
      get;
    }
  }

  /// <summary>
  /// Reports which target types a value can be converted to.
  /// </summary>
  public interface IConversionController {
    bool CanConvertToDouble {
      get;
    }

    bool CanConvertToDateTime {
      get;
    }

    bool CanConvertToBoolean {
      get;
    }
  }

  /// <summary>
  /// Specifies properties required for a report formula container (label, textbox, etc).
  /// </summary>
  public interface IFormulaContainer {
    /// <summary>
    /// Unique key that the container references.  Should never be undefined or empty.
    /// </summary>
    IFormulaContainerKey Key {
      get;
    }

    /// <summary>
    /// Reference to the <see cref="IFormulaContainerCollection"/>.  Can be <c>null</c>.
    /// </summary>
    IFormulaContainerCollection AllContainers {
      get;
    }

    /// <summary>
    /// Instance of <see cref="FormulaEngine"/>.  Should never be <c>null</c>.
    /// </summary>
    FormulaEngine FormulaEngine {
      get;
    }

    /// <summary>
    /// <see cref="TextWithFormulas"/> structure.  Should not be <c>null</c>.
    /// </summary>
    TextWithFormulas TextWithFormulas {
      get;
    }

    /// <summary>
    /// <see cref="FormatBase"/> instance.  Can be <c>null</c>.
    /// </summary>
    FormatBase Format {
      get;
      set;
    }

    /// <summary>
    /// <see cref="string"/>.  Can be null, empty string, or formula.
    /// </summary>
    string Text {
      get;
      set;
    }

    /// <summary>
    /// Calculated value.  Should never be <c>null</c>.
    /// </summary>
    object Value {
      get;
    }

    /// <summary>
    /// Flag whether the container is alive.  If this is <c>false</c>, generally the container should stop use.
    /// </summary>
    bool IsAlive {
      get;
    }

    /// <summary>
    /// Fired when the <see cref="Key"/> property is changed.
    /// </summary>
    event EventHandler FormulaContainerKeyChanged;

    /// <summary>
    /// Fired after the <see cref="Value"/> property has changed.
    /// </summary>
    event ContainerValueChangedEventHandler ValueChanged;

    /// <summary>
    /// Fired after the <see cref="Format"/> property has changed.
    /// </summary>
    event EventHandler FormatChanged;

    /// <summary>
    /// Fired after the container has been killed.
    /// </summary>
    event EventHandler Killed;

    /// <summary>
    /// Recalculates the value (if necessary).
    /// </summary>
    /// <param name="reason"><see cref="RecalculationReasonBase"/> that identifies why a recalculation is needed.</param>
    /// <returns><c>true</c> if the value was recalculated, <c>false</c> if no calculation is needed.</returns>
    bool RecalculateAndSetValue(RecalculationReasonBase reason);

    /// <summary>
    /// Reloads the <see cref="Text"/> property from the value of <see cref="Formula"/>.
    /// </summary>
    void ReloadTextFromFormula();
  }

  /// <summary>
  /// Specifies a collection of report formula containers (label, textbox, etc).
  /// </summary>
  public interface IFormulaContainerCollection {
    /// <summary>
    /// Fired when the value of one of the containers in the collection changes.
    /// </summary>
    event ContainerValueChangedEventHandler ContainerValueChanged;

    /// <summary>
    /// Fired after the format of one of the containers in the collection changes.
    /// </summary>
    event ContainerEventHandler ContainerFormatChanged;

    /// <summary>
    /// Fired after a container has been killed.  Generally this should be used to remove the container from the
    /// implementing instance.
    /// </summary>
    event ContainerEventHandler ContainerKilled;

    /// <summary>
    /// Gets an <see cref="IFormulaContainer"/> object from the given key.  Can return <c>null</c>.
    /// </summary>
    /// <param name="key"><see cref="IFormulaContainerKey"/> or <c>null</c>.</param>
    IFormulaContainer GetFormulaContainer(IFormulaContainerKey key);

    /// <summary>
    /// Returns whether a key is valid and corresponds to an object within the collection.
    /// </summary>
    /// <param name="key">Value to check.  Can be empty string or defined.</param>
    /// <returns><c>true</c> if the value is defined and can be found, <c>false</c> otherwise.</returns>
    bool IsValidFormulaContainerKey(string key);

    /// <summary>
    /// Returns information from the collection.
    /// </summary>
    object GetReportInformation(string key);

    /// <summary>
    /// Returns the page number the <paramref name="key"/> resides on or <c>0</c> if the <paramref name="key"/>
    /// does not reside on a specific page.
    /// </summary>
    int GetPageNumber(IFormulaContainerKey key);
  }

  /// <summary>
  /// Specifies a unique value for a container.
  /// </summary>
  public interface IFormulaContainerKey {
    /// <summary>
    /// Unique key.  Should not be null or empty string.
    /// </summary>
    string Key {
      get;
    }
  }

  /// <summary>
  /// Specifies that an instance is a report fragment that knows the page number it is currently printing on.
  /// </summary>
  public interface IPageNumberProvider {
    /// <summary>
    /// Current page number being printed.
    /// </summary>
    int CurrentPageNumber {
      get;
    }
  }

  /// <summary>
  /// Lets an object report whether it refers to a given container by its key.
  /// </summary>
  public interface IReferencesContainers {
    /// <summary>
    /// Returns true if the instance implementing this interface references the container,
    /// <c>false</c> if it does not.
    /// </summary>
    /// <param name="key"><see cref="IFormulaContainerKey"/>.  Cannot be null.</param>
    bool ReferencesContainer(IFormulaContainerKey key);
  }
}
