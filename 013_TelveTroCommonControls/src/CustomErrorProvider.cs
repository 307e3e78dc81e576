/*
 * Extends the WinForms ErrorProvider so that error text is taken from a bound data source. Setting
 * DataSource or DataMember, or calling BindToDataAndErrors, first detaches from the current
 * binding manager. UpdateBinding then gets a manager from the ContainerControl's BindingContext,
 * hooks its current-item events and copies errors across. Each time the position moves or the
 * current item changes, UpdateErrors reads IDataErrorInfo from the current row and sets each bound
 * control's error to the text for its bound field. HasErrors and CheckForErrors then query the
 * errors that have been set.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace TelveTro.Common.Controls
{
    [ 
        ProvideProperty("Error", typeof(Control)), 
        ProvideProperty("IconAlignment", typeof(Control)),
        ProvideProperty("IconPadding", typeof(Control)),
    ] 
    
    public class CustomErrorProvider : System.Windows.Forms.ErrorProvider
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private Container components = null;

        private object _dataSource = null;
        private string _dataMember = null;
        /// <summary>
        /// Binding manager for the current source and member. It is null until UpdateBinding
        /// resolves one for a non-null source, and OnDataChanging resets it to null so the next
        /// UpdateBinding looks it up again.
        /// </summary>
        private BindingManagerBase _currencyManager = null;
      

        public CustomErrorProvider(ContainerControl parentControl) : 
            base(parentControl)        
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            InitializeComponent();
        }
        public CustomErrorProvider()
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

		/// <summary>
		/// Only controls bound through the current manager are scanned, and it returns true at the
		/// first with non-empty error text. With no manager it is false. Unbound controls are not
		/// seen here, unlike CheckForErrors.
		/// </summary>
		public virtual bool HasErrors
        {
            get 
            {

                if (_currencyManager != null)
                {
					if (_currencyManager.Bindings != null) 
					{
                        foreach (Binding binding in _currencyManager.Bindings) 
						{
							if (binding.Control != null) 
							{
								if (GetError(binding.Control).Length > 0) 
								{
									return true;
								}
							}
						}
					}
				}
				return false;
			}
		}

        public virtual object DataSource
        {
            get { return _dataSource; }
            set 
            {
                // For an object this compares references, so assigning an equal but distinct
                // instance still rebinds.
                if (value != _dataSource)
                {
                    // Detaching before storing leaves no cached manager, so UpdateBinding resolves
                    // a new one for the new source.
                    OnDataChanging();
                    _dataSource = value;
                    UpdateBinding();
                }
            }
        }

        public virtual string DataMember
        {
            get { return _dataMember; }
            set 
            {
                if (value != _dataMember)
                {
                    OnDataChanging();
                    _dataMember = value;
                    UpdateBinding();
                }
            }
        }

        /// <summary>
        /// Sets source and member together with a single rebind. It skips the equality check the
        /// setters make, so it detaches and rebinds even when nothing changed.
        /// </summary>
        public virtual void BindToDataAndErrors( object dataSource, string dataMember )
        {
            OnDataChanging();
            this._dataSource = dataSource;
            this._dataMember = dataMember;
            UpdateBinding();
        }

	    public virtual void SetError( Control control, string value )
	    {
            base.SetError(control, value);
	    }


        public virtual void UpdateBinding()
        {
            // ContainerControl must be set before a non-null data source is given, because its
            // BindingContext supplies the manager.
            if (_currencyManager == null && _dataSource != null)
            {
                if (string.IsNullOrEmpty(_dataMember))
                {
                    _currencyManager = this.ContainerControl.BindingContext[this._dataSource];
                }
                else
                {
                    _currencyManager = this.ContainerControl.BindingContext[this._dataSource, this._dataMember];
                }
                
                if (_currencyManager != null)
				{
					_currencyManager.CurrentItemChanged += new System.EventHandler( CustomErrorProvider_CurrentItemChanged );
					_currencyManager.CurrentChanged += new System.EventHandler( CustomErrorProvider_CurrentChanged );
				}
			}

			if (_currencyManager != null) 
			{
                UpdateErrors(false);
			}
        }

        /// <summary>
        /// Walks the control tree depth first and returns true if this control or any descendant
        /// has non-empty error text, stopping at the first hit.
        /// </summary>
        public virtual bool CheckForErrors( Control control )
        {
            bool hasError = false;

            if (GetError(control).Length > 0) 
            {
                hasError = true;
            }
            else
            {
            
                foreach (Control child in control.Controls) 
                {
                    hasError = CheckForErrors(child);
                    if (hasError)
                    {
                        break;
                    }
                }
            }

            return hasError;
        }

        private void OnDataChanging() 
        {
			if (_currencyManager != null) 
			{
				_currencyManager.CurrentItemChanged -= new System.EventHandler( CustomErrorProvider_CurrentItemChanged );
				_currencyManager.CurrentChanged -= new System.EventHandler( CustomErrorProvider_CurrentChanged );
				_currencyManager = null;
			}
		}

		private void UpdateErrors( bool forceClear ) 
		{
			// A negative Position means there is no current row, so every bound control's error is
			// cleared.
			if (forceClear || _currencyManager.Position < 0) 
			{
				foreach (Binding binding in _currencyManager.Bindings) 
				{
					SetError(binding.Control, "");
				}

			} 
			else 
			{
				// If the current item does not implement IDataErrorInfo, errors already set stay
				// unchanged. Otherwise each bound control gets the item's error for its field,
				// e.g. a control bound to Name gets info["Name"].
				IDataErrorInfo info = _currencyManager.Current as IDataErrorInfo;
				if (info != null) 
				{
					foreach (Binding binding in _currencyManager.Bindings) 
					{
						SetError(binding.Control, info[ binding.BindingMemberInfo.BindingField ]);
					}
				}
			}
		}

        /// <summary>
        /// Raised when values of the current item change, so its errors are refreshed in place.
        /// </summary>
        private void CustomErrorProvider_CurrentItemChanged( object sender, System.EventArgs e )
        {
			UpdateErrors(false);
        }

        /// <summary>
        /// Raised when the position moves to another row, whose errors then replace the old ones.
        /// </summary>
        private void CustomErrorProvider_CurrentChanged( object sender, System.EventArgs e )
        {
			UpdateErrors(false);
        }
    }
}
