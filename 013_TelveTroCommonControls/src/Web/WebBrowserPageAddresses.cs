/*
 * A single shared instance whose properties each build a new WebBrowserPage on every read. Some
 * addresses are chosen from BrandManager.BrandId and, for one brand, from the current UI culture's
 * two-letter language. Titles come from ControlStrings, or from BrandManager.GetString with a
 * literal fallback. The object holds no state, so every read gives the same result for the same
 * brand and culture.
 */
using TelveTro.Common;

namespace TelveTro.Common.Controls.Web
{
    /// <summary>
    /// Provides the web pages that can be opened from the application. There is only a single instance of this object.
    /// </summary>
    public class WebBrowserPageAddresses
    {
        #region Singleton accessor

        private WebBrowserPageAddresses()
        {
        }

        /// <summary>
        /// Created eagerly when the type is first used. Together with the private constructor, this
        /// keeps the instance unique.
        /// </summary>
        private static readonly WebBrowserPageAddresses _instance = new WebBrowserPageAddresses();

        /// <summary>
        /// Gets the singleton instance of WebBrowserPageAddresses
        /// </summary>
        public static WebBrowserPageAddresses Instance
        {
            get { return _instance; }
        }
        #endregion


        public WebBrowserPage TelveTroHomePage
        {
            // The address is picked in three ways. One brand id gives one fixed address. The
            // second brand id gives an address chosen by language. Any other id, including null,
            // gives the default address.
            get
            {
                string url;
                // String == compares ordinally and is case-sensitive, so a brand id that differs
                // only in case falls through to the default branch.
                if (BrandManager.BrandId == "DPM")
                {
                    url = "http://www.practicebrand.example";
                }
                else if (BrandManager.BrandId == "DT")
                {
                    // TwoLetterISOLanguageName drops the region, so "fr-CA" gives "fr" and picks
                    // the first address, while "en-US" gives "en" and picks the second. A "he"
                    // culture also takes the first branch.
                    var locale = Formatter.CurrentUICulture.TwoLetterISOLanguageName;
                    if (locale == "fr" || locale == "he")
                    {
                        url = "http://www.taxbrand.example/fr/DTMax-fr/produits/suite-professionnelle-dt.aspx";
                    }
                    else
                    {
                        url = "http://www.taxbrand.example/en/DTMax/software-products/dt-professional-suite.aspx";
                    }
                }
                else
                {
                    url = "http://portal.vendor.example";
                }
                // If the brand resource is missing, GetString yields null and the literal fallback
                // becomes the title. Each read returns a new object, so two reads are never
                // reference-equal.
                var csHomePage = new WebBrowserPage(BrandManager.GetString("Home_Page", Formatter.CurrentUICulture) ?? "CS Home Page", url, WebBrowserPageType.WebPage);
                return csHomePage;            
            }
        }

        public WebBrowserPage ProductSupportAndServices
        {
            // Uses the same brand and language branching as TelveTroHomePage, but the title comes
            // from ControlStrings and has no fallback.
            get
            {
                string url;
                if (BrandManager.BrandId == "DPM")
                {
                    url = "http://www.practicebrand.example/pro/redir.asp?page=supportportal";
                }
                else if (BrandManager.BrandId == "DT")
                {
                    var locale = Formatter.CurrentUICulture.TwoLetterISOLanguageName;
                    if (locale == "fr" || locale == "he")
                    {
                        url = "http://www.taxbrand.example/fr/DTMax-fr/produits/dtgestion.aspx";
                    }
                    else
                    {
                        url = "http://www.taxbrand.example/en/DTMax/software-products/dt-practice.aspx";
                    }
                }
                else
                {
                    url = "https://tax.vendor.example/en/support";
                }
                var wp = new WebBrowserPage(ControlStrings.ProductSupportAndServicesText, url, WebBrowserPageType.WebPage);
                return wp;
            }
        }

        /// <summary>
        /// This is the submit support request for START
        /// </summary>
        public WebBrowserPage ContactSupportViaWeb
        {
            // Uses the same three-way brand choice as the properties above, with its own
            // addresses.
            get
            {
                string url;
                if (BrandManager.BrandId == "DPM")
                {
                    url = "http://www.practicebrand.example/redir.asp?page=supportportal-mysupport";
                }
                else if (BrandManager.BrandId == "DT")
                {
                    var locale = Formatter.CurrentUICulture.TwoLetterISOLanguageName;
                    if (locale == "fr" || locale == "he")
                    {
                        url = "http://www.taxbrand.example/fr/DTMax-fr/soutien/soutien.aspx";
                    }
                    else
                    {
                        url = "http://www.taxbrand.example/en/DTMax/support/support.aspx";
                    }
                }
                else
                {
                    url = "http://portal.vendor.example/support/customer";
                }
                // The fallback title is used only when the brand string lookup returns null.
                var wp = new WebBrowserPage(BrandManager.GetString("Product_Support", Formatter.CurrentUICulture) ?? "Ask Support via E-Mail", url, WebBrowserPageType.WebPage);
                return wp;                
            }
        }

        public WebBrowserPage RiskManagementAssociation
        {
            // This property and the ones after it use fixed addresses that ignore both brand and
            // culture.
            get
            {
                var riskMgmt = new WebBrowserPage(ControlStrings.RiskManagementAssociationText, "http://www.rmahq.org", WebBrowserPageType.WebPage);
                return riskMgmt;                
            }
        }

        public WebBrowserPage Renewals
        {
            get
            {
                var rnwls = new WebBrowserPage(ControlStrings.RenewalsText, "https://portal.vendor.example/myaccount/renewals/Default.aspx?", WebBrowserPageType.WebPage);
                return rnwls;                
            }
        }

        public WebBrowserPage Enhancements
        {
            get
            {
                var enhance = new WebBrowserPage(ControlStrings.EnhancementsText, "https://portal.vendor.example/support/reference/enhancements.aspx?", WebBrowserPageType.WebPage);
                return enhance;                
            }
        }

        public WebBrowserPage AdobeReader
        {
            get
            {
                var adobe = new WebBrowserPage(ControlStrings.AdobeReaderText, "http://www.adobe.com", WebBrowserPageType.WebPage);
                return adobe;
            }
        }

        public WebBrowserPage Arne2
        {
            get
            {
                var arne2 = new WebBrowserPage(ControlStrings.Arne2Text, "https://portal.vendor.example/community/default.aspx", WebBrowserPageType.WebPage);
                return arne2;
            }
        }

        public WebBrowserPage SupportPhoneQueues
        {
            get
            {
                var sppq = new WebBrowserPage(ControlStrings.SupportPhoneQueuesText, "http://portal.vendor.example/support/customer/queues.aspx", WebBrowserPageType.WebPage);
                return sppq;
            }
        }

        public WebBrowserPage SupportHours
        {
            get
            {
                var spHrs = new WebBrowserPage(ControlStrings.SupportHoursText, "http://portal.vendor.example/support/customer/support.aspx", WebBrowserPageType.WebPage);
                return spHrs;
            }
        }

        /// <summary>
        /// This is the page we go to when we click on the company link
        /// </summary>
        public WebBrowserPage CyvaVio
        {
            get
            {
                var tr = new WebBrowserPage(ControlStrings.CyvaVioText, "http://www.vendor.example/business_units/tax_accounting/", WebBrowserPageType.WebPage);
                return tr;
            }
        }

        /// <summary>
        /// This is the news feed of the company headlines
        /// </summary>
        public WebBrowserPage CyvaVioHeadlines
        {
            get
            {
                // This is the only property here that returns FeedChannel rather than WebPage. It
                // reuses CyvaVio's title, so only the type and address set the two apart.
                var trh = new WebBrowserPage(ControlStrings.CyvaVioText, "http://portal.vendor.example/news.xml", WebBrowserPageType.FeedChannel);
                return trh;
            }
        }

        /// <summary>
        /// This is the page we go to when we click on PPC
        /// </summary>
        public WebBrowserPage PPC
        {
            get
            {
                var ppc = new WebBrowserPage(ControlStrings.PPCText, "http://ppc.vendor.example", WebBrowserPageType.WebPage);
                return ppc;
            }
        }

        /// <summary>
        /// This is the page we go to when we click on PPC Logon
        /// </summary>
        public WebBrowserPage PPCLogon
        {
            get
            {
                // PPCLogon reuses PPC's title, so callers must use the address to tell the two
                // pages apart.
                var ppc = new WebBrowserPage(ControlStrings.PPCText, "http://ppcnxt.vendorgroup.example", WebBrowserPageType.WebPage);
                return ppc;
            }
        }


        /// <summary>
        /// This is the page we go to when we click on RIA Checkpoint
        /// </summary>
        public WebBrowserPage RIACheckpoint
        {
            get
            {
                var ria = new WebBrowserPage(ControlStrings.RIACheckpointText, "http://www.ria.vendorgroup.example", WebBrowserPageType.WebPage);
                return ria;
            }
        }

        /// <summary>
        /// This is the page we go to when we click on RIA Checkpoint Logon
        /// </summary>
        public WebBrowserPage RIACheckpointLogon
        {
            get
            {
                // This shares its title with RIACheckpoint and differs only in address.
                var ria = new WebBrowserPage(ControlStrings.RIACheckpointText, "http://checkpoint.researchgroup.example", WebBrowserPageType.WebPage);
                return ria;
            }
        }

        /// <summary>
        /// This is the page we go to when we click on GoFileRoom INFO
        /// </summary>
        public WebBrowserPage GoFileRoomInfo
        {
            get
            {
                // GoFileRoomInfo and GoFileRoom use the same resource key and fallback, so their
                // titles match and only the addresses differ.
                var goFileRoom = new WebBrowserPage(BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture) ?? "GoFileRoom", "http://es.vendor.example/gofileroom/", WebBrowserPageType.WebPage);
                return goFileRoom;
            }
        }

        /// <summary>
        /// This is the page we go to when we click on GoFileRoom
        /// </summary>
        public WebBrowserPage GoFileRoom
        {
            get
            {
                var goFileRoom = new WebBrowserPage(BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture) ?? "GoFileRoom", "https://www.fileroom.example/", WebBrowserPageType.WebPage);
                return goFileRoom;
            }
        }

        /// <summary>
        /// This is the page we go to when we click on FormsCS
        /// </summary>
        public WebBrowserPage FormsCS
        {
            get
            {
                var formsCS = new WebBrowserPage(ControlStrings.FormsCSText, "http://www.formsproduct.example", WebBrowserPageType.WebPage);
                return formsCS;
            }
        }
    }
}
