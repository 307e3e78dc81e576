/*
 * Data-access contract behind integration invoicing. It resolves client, engagement and template
 * keys and IDs, checks sheet entries, taxability and unapplied payments, and creates client
 * engagements. A cache of amounts is controlled through ClearAmountCache, SuspendAmountCaching and
 * ResumeAmountCaching. Because it is IDisposable, callers should dispose it, and CleanUp is a
 * separate call.
 */
using System;
using System.Data;

namespace TelveTro.Practice.Billing.Integration
{
   public interface IIntegrationInvoiceService : IDisposable
   {
      void CleanUp();
      ImportSession ImportSession { get; }
      AmountAllocationInfo AmountAllocationInfo { get; set; }

      string FindProjectTemplateId(int templateKey);
      string FindIntegrationApplicationDescription(int key);
      bool UnappliedPaymentsExist(int clientKey, decimal amount, DateTime date);

      /// <summary>
      /// Both answers come back through out parameters, which the language requires the
      /// implementation to assign before it returns.
      /// </summary>
      void DoesClientHaveSheetEntries(int clientKey, DateTime date, out bool hasTimeEntries, out bool hasExpenseEntries);
      void DoesClientHaveTaxableSheetEntries(int clientKey, DateTime date, out bool hasSalesTaxableEntries, out bool hasServiceTaxableEntries);
      /// <summary>
      /// Either open amount may come back as null.
      /// </summary>
      void FindClientLiveOpenAmounts(int clientKey, DateTime date, out decimal? timeLiveOpenAmount, out decimal? expenseLiveOpenAmount);
      void ClearAmountCache();
      void SuspendAmountCaching();
      void ResumeAmountCaching();
      
      int? FindClientKey(string id);
      void FindClientKeyAndDescription(string id, out int? key, out string description);
      int? FindClientPrincipalKey(int clientKey);
      bool ClientExists(string clientId);
      void CreateClientEngagements(int templateKey, string[] clientIds);
      bool ClientEngagementWithTemplateExists(string clientId, int templateKey);
      DataRow FindTemplateEngagementRow(int templateKey);
      string FindEngagementTemplateId(int templateKey);
      int? FindEngagementKey(int clientKey, int templateKey);
      bool EngagementTemplateAndActivityAreTaxable(int clientKey, int engagementTemplateKey, int activityKey, int taxingAuthorityTypeKey);
   }
}
