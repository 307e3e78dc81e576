/*
 * A formula item that points from the container holding the formula to a referenced container and
 * yields that container's value. On construction it adds itself to the formula engine's
 * ContainerReferenceList. It subscribes to the holder's Killed event and to the target's
 * key-changed and Killed events. While this reference is still listed, the target's handlers ask
 * the engine to reload the holder's formula text. Evaluate caches the fetched value, and
 * ShouldRecalculate fires for a container change reason that names the target's key. An explicit
 * Dispose or the holder's death removes it from the engine's list.
 */
using System;

namespace TelveTro.Common.Reports.Formulas
{
    public class ContainerReference : ValueItemBase, IContainerReference, IReferencesContainers, IDisposableFormulaItem, IDisposable
    {
        /// <summary>
        /// Set only while Dispose runs, so a reentrant call returns at once.
        /// </summary>
        private bool _disposing;

        private bool _isDisposed;

        private readonly IFormulaContainer formulaContainer;

        private IFormulaContainer referencedContainer;

        private readonly Formula formula;

        public IFormulaContainer FormulaContainer => formulaContainer;

        public IFormulaContainer ReferencedContainer => referencedContainer;

        /// <summary>
        /// Diagnostic text such as "A1 references B2", with #REF! in place of any side whose
        /// container is missing or no longer alive.
        /// </summary>
        public string ReferencingString
        {
            get
            {
                string referencingKey = ((!HasFormulaContainer) ? "#REF!" : FormulaContainer.Key.Key);
                string referencedKey = ((!HasReferencedContainer) ? "#REF!" : ReferencedContainer.Key.Key);
                return StringFormatter.Format("{0} references {1}", referencingKey, referencedKey);
            }
        }

        public override string StringRepresentation
        {
            get
            {
                // A missing or dead target is written as #REF!; otherwise the target's key is
                // written.
                if (ReferencedContainer == null || !ReferencedContainer.IsAlive)
                {
                    return "#REF!";
                }
                return ReferencedContainer.Key.Key;
            }
        }

        public bool HasFormulaContainer
        {
            get
            {
                if (FormulaContainer != null)
                {
                    return FormulaContainer.IsAlive;
                }
                return false;
            }
        }

        public bool HasReferencedContainer
        {
            get
            {
                if (ReferencedContainer != null)
                {
                    return ReferencedContainer.IsAlive;
                }
                return false;
            }
        }

        public Formula Formula => formula;

        /// <summary>
        /// There is no format when the target is missing or dead; otherwise the target's own format
        /// is used.
        /// </summary>
        public override FormatBase ValueFormat
        {
            get
            {
                if (!HasReferencedContainer)
                {
                    return null;
                }
                return ReferencedContainer.Format;
            }
        }

        /// <summary>
        /// Checks only live containers. A reference to its own holding container counts as circular
        /// at once; otherwise the engine searches onward from the holder.
        /// </summary>
        public bool IsCircularReference
        {
            get
            {
                if (!HasFormulaContainer || !HasReferencedContainer)
                {
                    return false;
                }
                if (FormulaContainer == ReferencedContainer)
                {
                    return true;
                }
                return Formula.FormulaEngine.SearchForCircularReference(FormulaContainer);
            }
        }

        /// <summary>
        /// The holding and target containers may be null and only formula is required. The
        /// reference is still registered in the engine's list when both containers are null.
        /// </summary>
        public ContainerReference(IFormulaContainer formulaContainer, IFormulaContainer referencedContainer, Formula formula)
        {
            if (formula == null)
            {
                throw new ArgumentNullException("formula");
            }
            this.formulaContainer = formulaContainer;
            this.referencedContainer = referencedContainer;
            this.formula = formula;
            if (HasFormulaContainer)
            {
                FormulaContainer.Killed += FormulaContainer_Killed;
            }
            formula.FormulaEngine.ContainerReferenceList.Add(this);
            if (this.referencedContainer != null)
            {
                this.referencedContainer.FormulaContainerKeyChanged += ReferencedContainer_FormulaContainerKeyChanged;
                this.referencedContainer.Killed += ReferencedContainer_Killed;
            }
        }

        /// <summary>
        /// The circular check runs before the cache, so a cached value cannot hide a new cycle. A
        /// cached circular-reference error is discarded, so the value is fetched again once the
        /// cycle is gone.
        /// </summary>
        public override object Evaluate()
        {
            if (IsCircularReference)
            {
                return new CircularReferenceError(Formula.LanguageInfo);
            }
            if (EvaluatedValue != null && !FormulaEngine.IsCircularReferenceError(EvaluatedValue))
            {
                return EvaluatedValue;
            }
            // A missing or dead target yields InvalidReferenceError, and that error is not cached.
            if (!HasReferencedContainer)
            {
                return new InvalidReferenceError();
            }
            object value = ReferencedContainer.Value;
            // When the holder has a format other than GeneralFormat, the target's value is wrapped
            // so it shows in the holder's format rather than the target's.
            if (HasFormulaContainer && !(FormulaContainer.Format is GeneralFormat))
            {
                value = new FormattedValue(value, FormulaContainer.Format);
            }
            // Later calls return this cached value without reading the target again, until
            // EvaluatedValue is reset.
            EvaluatedValue = value;
            return value;
        }

        /// <summary>
        /// For example, a ContainerValueChangedReason for key B2 triggers recalculation of a
        /// reference to B2; any other reason goes to the base rule.
        /// </summary>
        public override bool ShouldRecalculate(RecalculationReasonBase reason)
        {
            if (reason is ContainerChangedReason containerChangedReason && ReferencesContainer(containerChangedReason.FormulaContainerKey))
            {
                return true;
            }
            return base.ShouldRecalculate(reason);
        }

        public void RemoveFromContainerReferenceList()
        {
            Formula.FormulaEngine.ContainerReferenceList.Remove(this);
        }

        /// <summary>
        /// Moves the event subscriptions from the old target to the new one, so only the current
        /// target can trigger reloads. Passing the same container again does nothing, and null is
        /// allowed.
        /// </summary>
        public void SetNewReferencedContainer(IFormulaContainer newReferencedContainer)
        {
            if (referencedContainer == newReferencedContainer)
            {
                return;
            }
            if (referencedContainer != null)
            {
                referencedContainer.FormulaContainerKeyChanged -= ReferencedContainer_FormulaContainerKeyChanged;
                referencedContainer.Killed -= ReferencedContainer_Killed;
            }
            referencedContainer = newReferencedContainer;
            if (referencedContainer != null)
            {
                referencedContainer.FormulaContainerKeyChanged += ReferencedContainer_FormulaContainerKeyChanged;
                referencedContainer.Killed += ReferencedContainer_Killed;
            }
            // Reloads the holder's text only while this reference is registered with the engine.
            if (Formula.FormulaEngine.ContainerReferenceList.Contains(this))
            {
                Formula.FormulaEngine.ReloadTextInReferencingContainer(FormulaContainer);
            }
        }

        /// <summary>
        /// Compares using the given key's Equals against the target's key; a missing or dead target
        /// matches no key.
        /// </summary>
        public bool ReferencesContainer(IFormulaContainerKey key)
        {
            if (HasReferencedContainer)
            {
                return key.Equals(ReferencedContainer.Key);
            }
            return false;
        }

        /// <summary>
        /// The finalizer passes false, which skips removal from the list.
        /// </summary>
        ~ContainerReference()
        {
            Dispose(false);
        }

        /// <summary>
        /// The finally block marks the object disposed even if Dispose(true) throws, so any later
        /// call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_disposing || _isDisposed)
            {
                return;
            }
            try
            {
                _disposing = true;
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            finally
            {
                _disposing = false;
                _isDisposed = true;
            }
        }

        /// <summary>
        /// Only an explicit Dispose removes the reference from the engine's list.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Formula.FormulaEngine.ContainerReferenceList.Remove(this);
            }
        }

        /// <summary>
        /// Detaches from the dying holder and unregisters. Because the target's handlers check list
        /// membership, they stop reloading text after this.
        /// </summary>
        private void FormulaContainer_Killed(object sender, EventArgs e)
        {
            if (FormulaContainer != null)
            {
                FormulaContainer.Killed -= FormulaContainer_Killed;
            }
            RemoveFromContainerReferenceList();
        }

        /// <summary>
        /// When the target's key changes, the holder's formula text is reloaded so it can show the
        /// new key.
        /// </summary>
        private void ReferencedContainer_FormulaContainerKeyChanged(object sender, EventArgs e)
        {
            if (Formula.FormulaEngine.ContainerReferenceList.Contains(this))
            {
                Formula.FormulaEngine.ReloadTextInReferencingContainer(FormulaContainer);
            }
        }

        /// <summary>
        /// Reloads the holder's text when the target dies, but only while this reference is still
        /// registered.
        /// </summary>
        private void ReferencedContainer_Killed(object sender, EventArgs e)
        {
            if (Formula.FormulaEngine.ContainerReferenceList.Contains(this))
            {
                Formula.FormulaEngine.ReloadTextInReferencingContainer(FormulaContainer);
            }
        }
    }
}
