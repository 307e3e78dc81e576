/*
 * Context menu for a benefit value whose add, edit and delete screens work on activity records
 * instead of benefits. Two static lookups translate between the two keys through the accruable
 * benefit entity. PerformSecurity turns the popup benefit key into an activity key and caches it,
 * and the edit and delete handlers use only that cached key, so it must run before them. Add goes
 * the other way: it converts the activity key returned by the add screen back into a benefit key
 * for ResultValue.
 */
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;


namespace TelveTro.Practice.Controls.Grid {
   public class BenefitContextMenuStrip : OnTheFlyContextMenuStrip {
      #region Fields

      /// <summary>
      /// Activity key for the benefit under the popup, filled by PerformSecurity; null when no
      /// accruable benefit row maps to it.
      /// </summary>
      private int? _popupActivityKey;

      #endregion Fields

      #region Methods

       /// <summary>
       /// Null in gives null out with no query; otherwise it reads the BenefitKey of the row with
       /// this ActivityKey, and the as-cast gives null for any non-int result.
       /// </summary>
       public static int? ActivityKeyToBenefitKey(int? activityKey) {
         if (activityKey != null) {
            return CommonServiceManager.CurrentDataService.QueryScalar((Entities.AccruableBenefit.Restrict(Fields.ActivityKey == activityKey.Value).DropAllBut(
               Fields.BenefitKey))) as int?;
         }
         else {
            return null;
         }
      }

       /// <summary>
       /// Reverse of ActivityKeyToBenefitKey, reading ActivityKey for a given BenefitKey.
       /// </summary>
       public static int? BenefitKeyToActivityKey(int? benefitKey) {
         if (benefitKey != null) {
            return CommonServiceManager.CurrentDataService.QueryScalar((Entities.AccruableBenefit.Restrict(Fields.BenefitKey == benefitKey.Value).DropAllBut(
               Fields.ActivityKey))) as int?;
         }
         else {
            return null;
         }
      }

      protected override void PerformSecurity() {
         _popupActivityKey = BenefitKeyToActivityKey(PopupValue as int?);
         if (!_popupActivityKey.HasValue) {
            // A benefit with no matching activity has its popup value cleared before the base
            // security runs.
            PopupValue = null;
         }

         base.PerformSecurity();
      }

      protected override void AddEntry(OnTheFlyStarter.CreateScreenDelegate createScreenDelegate) {
         if (createScreenDelegate != null && AllowAdd) {
            OnTheFlyStarter _onTheFlyStarter = new OnTheFlyStarter(createScreenDelegate);
            // The add screen is keyed on activities, so the returned activity key must be mapped
            // back before it can be a result.
            object _returnValues = _onTheFlyStarter.AddOnTheFly(this, ActivityEntity.ActivityKey, this.PopupText);
            int? _activityKey = _returnValues as int?;
            int? _benefitKey = ActivityKeyToBenefitKey(_activityKey);
            if (_benefitKey != null) {
               ResultValue = _benefitKey.Value;
            }
         }

         // Raised whether or not an entry was added.
         OnAddItemCalled();
      }

      protected override void EditEntry(OnTheFlyStarter.CreateScreenDelegate createScreenDelegate) {
         if (createScreenDelegate != null && AllowEdit) {
            OnTheFlyStarter _onTheFlyStarter = new OnTheFlyStarter(createScreenDelegate);
            // Relies on PerformSecurity having cached the activity key; on success the unchanged
            // benefit key is the result.
            if (_popupActivityKey.HasValue) {
               if (_onTheFlyStarter.EditOnTheFly(this, ActivityEntity.ActivityKey, _popupActivityKey.Value)) {
                  ResultValue = PopupValue;
               }
            }
         }

         OnEditItemCalled();
      }

      protected override void DeleteEntry(OnTheFlyStarter.CreateScreenDelegate createScreenDelegate) {
         if (createScreenDelegate != null && AllowDelete) {
            OnTheFlyStarter _onTheFlyStarter = new OnTheFlyStarter(createScreenDelegate);
            if (_popupActivityKey.HasValue) {
               // Same flow as EditEntry, deleting the cached activity instead.
               if (_onTheFlyStarter.DeleteOnTheFly(this, ActivityEntity.ActivityKey, _popupActivityKey.Value)) {
                  ResultValue = PopupValue;
               }
            }
         }

         OnDeleteItemCalled();
      }

      #endregion
   }
}
