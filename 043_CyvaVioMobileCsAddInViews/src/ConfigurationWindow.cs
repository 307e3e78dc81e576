/*
 * A WPF control that an add-in derives from to show and edit its configuration through the
 * System.AddIn pipeline. Each member here is virtual and throws NotImplementedException, so any
 * member the host calls must be overridden by the add-in.
 */
namespace CyvaVio.MobileCs.AddInViews
{
	using System.AddIn.Pipeline;
	using System.Windows.Controls;

	[AddInBase]
	public class ConfigurationWindow : UserControl
	{
		/// <summary>
		/// The only member with a setter; the other properties are read-only.
		/// </summary>
		public virtual string Configuration
		{
			get { throw new System.NotImplementedException(); }
			set { throw new System.NotImplementedException(); }
		}

		public virtual int FirmId
		{
			get { throw new System.NotImplementedException(); }
		}

		public virtual string NiceName
		{
			get { throw new System.NotImplementedException(); }
		}

		public virtual string ProductCode
		{
			get { throw new System.NotImplementedException(); }
		}

		public virtual void EnableControls(bool enable)
		{
			throw new System.NotImplementedException();
		}

		public virtual bool Validate()
		{
			throw new System.NotImplementedException();
		}
	}
}
