using System;
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Datasharing;
using TelveTro.Common.Log;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using FirmSettings = TelveTro.PracticeSchema.Settings.FirmSettings;
using JetBrains.Annotations;

namespace TelveTro.Practice.Datasharing
{
	/// <summary>
	/// Provides a component that facilitates sharing Client data with other applications
	/// </summary>
	[CLSCompliant(false)]
	public class DatasharingLogic : DatasharingLogicBase
  {
    #region Class Members

    /// <summary>
    /// Invoked on every read of DatasharingPath and Paths, so each read gets a fresh data service
    /// instead of a shared one.
    /// </summary>
    private readonly Func<IDataService> _dataServiceFactory;
    /// <summary>
    /// Stays false until the first FirmSettingsChanged event, so DatasharingEnabled reports false
    /// before any firm settings change is seen.
    /// </summary>
    private bool _datasharingEnabled;

    private readonly WCisClient _wCisClient;
    private readonly WCisCommands _wCisCommands;

    /// <summary>
    /// Creates a new instance if the instance is null, and sets it to the <see cref="DatasharingLogicBase.Instance"/>.
    /// </summary>
    /// <param name="dataServiceFactory"></param>
    public static void InitializeApplication([NotNull] Func<IDataService> dataServiceFactory)
    {
      if (dataServiceFactory == null)
        throw new ArgumentNullException("dataServiceFactory");

      // Only the first call creates an instance; later calls with a different factory are ignored
      // and the original instance is kept.
      if (Instance == null)
        Instance = new DatasharingLogic(dataServiceFactory);
    }

    #endregion Class Members
		
    /// <summary>
    /// Prevents a default instance of the <see cref="DatasharingLogic"/> class from being created.
    /// </summary>
    /// <param name="dataServiceFactory">The factory that creates the data service.</param>
		/// <exception cref="ArgumentNullException" />
    private DatasharingLogic([NotNull] Func<IDataService> dataServiceFactory)
    {
      if (dataServiceFactory == null)
        throw new ArgumentNullException("dataServiceFactory");
			
      _dataServiceFactory = dataServiceFactory;

      // The handler is attached in the constructor and never detached, so the static event keeps
      // this instance alive.
      FirmSettings.FirmSettingsChanged += FirmSettings_FirmSettingsChanged;

      _wCisClient = new WCisClient();
      _wCisCommands = new WCisCommands();
    }

    #region Properties

    /// <summary>
    /// Gets a value indicating whether data sharing is currently enabled
    /// </summary>
    /// <value>
    /// 	<c>true</c> if [data sharing enabled]; otherwise, <c>false</c>.
    /// </value>
    public override bool DatasharingEnabled
    {
      get { return _datasharingEnabled; }
    }

    /// <summary>
    /// Gets the path which is being used for data sharing
    /// </summary>
    /// <value>The datasharing path.</value>
    [NotNull]
    public override string DatasharingPath
    {
      get
      {
	      // Queries the firm row on every read, so the value always reflects the stored firm data
	      // path and is never cached here.
	      ICommonDataService dataService = _dataServiceFactory.Invoke();
	      string path = dataService.QueryScalar(Entities.Firm.DropAllBut(Fields.ThisDataPath)) as string;
        // A null or non-string result becomes an empty string, keeping the NotNull contract.
        return path ?? string.Empty;
      }
    }

	  /// <summary>
	  /// Gets the name of the application.
	  /// </summary>
	  /// <value>The name of the application.</value>
	  [NotNull]
	  public override string ApplicationName
	  {
		  [UsedImplicitly]
		  get { return StringConstants.PracticeCS.ApplicationName; }
	  }

    /// <summary>
    /// Gets a path group which represent the current <see cref="DatasharingPath"/>.
    /// </summary>
    [NotNull]
    public override IPathGroup DatasharingPathGroup
    {
      // Builds a new group with only the practice path and every partner path null, each time the
      // property is read.
      get { return new PathGroup(DatasharingPath, null, null, null, null, null, null, null); }
    }

	  /// <summary>
	  /// Gets the number of maximum characters permitted before the first or only dot.
	  /// </summary>
	  /// <value></value>
	  public override int ClientIDMaximumLengthBeforeDot
	  {
		  get { return NumericConstants.ClientIDMaximumLengthBeforeDot; }
	  }

	  /// <summary>
	  /// Gets the possible paths to be sent into datasharing
	  /// </summary>
	  /// <value>The paths.</value>
	  public override IList<IPathGroup> Paths
    {
      get
      {
        // Each read reloads all groups from the data service, so callers get a new list and should
        // not read this in a tight loop.
        List<DatasharingGroupModel> models = new List<DatasharingGroupModel>(PracticeDatasharingService.GetModels(_dataServiceFactory.Invoke()));
        List<IPathGroup> result = new List<IPathGroup>();
        foreach (DatasharingGroupModel model in models)
          result.Add(model);
        return result;
      }
    }

	  /// <summary>
	  /// Gets the section description.
	  /// </summary>
	  /// <value>The section description.</value>
	  public override string SectionDescription
	  {
		  [UsedImplicitly]
		  get { return "Practice CS Data"; }
	  }

	  /// <summary>
	  /// Gets a value indicating whether the application has a year end.
	  /// </summary>
	  /// <value>Always <c>false</c>.</value>
	  public override bool AppHasYearEnd
		{
			[UsedImplicitly]
			get { return false; }
		}

	  /// <summary>
	  /// Gets the WCIS client to use in sending the data.
	  /// </summary>
	  /// <value>The WCIS client.</value>
	  public override IWcisClient WcisClient
	  {
		  get { return _wCisClient; }
	  }

	  /// <summary>
	  /// Gets the WCIS commands to use in sending the data.
	  /// </summary>
	  /// <value>The WCIS commands.</value>
	  public override IWcisCommands WcisCommands
	  {
		  get { return _wCisCommands; }
	  }

	  #endregion Properties

    /// <summary>
    /// Handles the FirmSettingsChanged event of the <see cref="FirmSettings"/> class.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void FirmSettings_FirmSettingsChanged(object sender, EventArgs e)
    {
      // Revalidates the paths on every firm settings change and raises the change notification
      // even when the value is unchanged.
      _datasharingEnabled = DatasharingService.DataPathsValid();
      OnDatasharingEnabledChanged();
    }
  }
}
