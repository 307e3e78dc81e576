using TelveTro.Common;

namespace TelveTro.Common.CSConnectMui
{
	/// <summary>
	/// CSConnectWorld is a wrapper for the Kodiak Worlds class because Kodiak Worlds
	/// cannot be propagated to C#.  The Worlds class is used to identify the components
	/// calling CSConnect and should be kept up to date with within of CS.
	/// </summary>
	public sealed class CSConnectWorld
	{
		/// <summary>
		/// Each value comes from CommonCSConnect.Worlds on every read. IsUnappliedUpdate compares
		/// ConnectWorld against AccountingCSWorld.
		/// </summary>
		public static int PracticeCSWorld
		{ 
			get { return TelveTro.Common.CSConnectMui.CommonCSConnect.Worlds.GetPracticeCSWorld(); }
		}
		public static int FinancialAnalysisCSWorld
		{ 
			get { return TelveTro.Common.CSConnectMui.CommonCSConnect.Worlds.GetFinancialAnalysisCSWorld(); }
		}
		public static int ToolboxCSWorld
		{ 
			get { return TelveTro.Common.CSConnectMui.CommonCSConnect.Worlds.GetToolboxCSWorld(); }
		}
		public static int AccountingCSWorld
		{ 
			get { return TelveTro.Common.CSConnectMui.CommonCSConnect.Worlds.GetAccountingCSWorld(); }
		}

		/// <summary>
		/// This holds only static members, so it is never instantiated.
		/// </summary>
		private CSConnectWorld()
		{
		}
	}
}
