/*
 * Tests COMWrapper and the Outlook helpers against plain managed fakes, whose members the wrapper
 * reaches by name. FakeItems copies the folder enumeration pattern: a GetFirst/GetNext cursor,
 * Restrict by substring, and a Sort that records its property. The tests cover a missing COM class
 * and failed initialization, forwarding of properties and methods, interface casts by Class, the
 * recurring-item form, task enumeration with filtering and sorting, and error translation and
 * disposal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using TelveTro.Common;
using TelveTro.Common.Office;
using TelveTro.Common.Office.Outlook;
using Xunit;

namespace Program.Tests.P060
{
    /// <summary>Managed objects shaped like Outlook's: the wrapper reaches them by late binding, as it reaches COM.</summary>
    public sealed class FakeOutlookItem : IDisposable
    {
        /// <summary>
        /// Class holds the OlObjectClass as an int; the wrapper reads it to decide which item
        /// interfaces the wrapped object answers to.
        /// </summary>
        public FakeOutlookItem(OlObjectClass objectClass, string subject) { Class = (int)objectClass; Subject = subject; }
        public int Class { get; }
        public string Subject { get; set; }
        /// <summary>
        /// The wrapper is expected to turn this 2 into OlImportance.olImportanceHigh.
        /// </summary>
        public int Importance => 2;
        public DateTime StartDate => new DateTime(2026, 1, 5);
        /// <summary>
        /// Counts Display calls, so a test can confirm that the call reached this object.
        /// </summary>
        public int Displayed { get; private set; }
        public bool Disposed { get; private set; }
        public void Display(bool modal) { Displayed++; }
        /// <summary>
        /// Save always throws a COMException with a fixed error code, so the test can check how the
        /// wrapper translates it.
        /// </summary>
        public void Save() { throw new COMException("The operation was cancelled.", -2147221229); }
        public void Dispose() { Disposed = true; }
    }

    public sealed class FakeItems
    {
        /// <summary>
        /// _items is a list built from the constructor arguments; _next is the index that GetNext
        /// returns.
        /// </summary>
        private readonly List<object> _items;
        private int _next;
        public FakeItems(params object[] items) { _items = items.ToList(); }
        public string SortedBy { get; private set; }
        public bool IncludeRecurrences { get; set; }
        public int Count => _items.Count;
        public void Sort(string property, object descending) { SortedBy = property; }
        /// <summary>
        /// Keeps the items whose Subject contains the filter text; every item is assumed to be a
        /// FakeOutlookItem.
        /// </summary>
        public FakeItems Restrict(string filter) { return new FakeItems(_items.Where(i => ((FakeOutlookItem)i).Subject.Contains(filter)).ToArray()); }
        /// <summary>
        /// GetFirst resets the cursor to 1 and returns the first item, or null when empty. GetNext
        /// then walks indexes 1 to Count-1 and returns null at the end, ending a GetFirst/GetNext
        /// loop.
        /// </summary>
        public object GetFirst() { _next = 1; return _items.FirstOrDefault(); }
        public object GetNext() { return _next < _items.Count ? _items[_next++] : null; }
    }

    public sealed class FakeFolder
    {
        public FakeFolder(FakeItems items) { Items = items; }
        public FakeItems Items { get; }
    }

    public class OutlookWrapperTests
    {
        /// <summary>
        /// Answers "Product" for every string, for the form title test below.
        /// </summary>
        private sealed class NamedBrand : ResourceManager
        {
            public override string GetString(string name, CultureInfo culture) => "Product";
        }

        [Fact]
        public void OutlookIsReportedMissingAndInitializeFailsWithoutItsComClasses()
        {
            Assert.True(OfficeUtil.OfficeLicensed()); // outside the hosted office, Office counts as licensed
            // The COM classes cannot be created here, so Outlook is reported as not installed and
            // creating SafeMailItem throws ArgumentException.
            Assert.False(OutlookManager.IsOutlookInstalled);
            Assert.Throws<ArgumentException>(() => COMWrapper.CreateInstance<SafeMailItem>());

            Exception failure = null;
            // The exception is caught inside the thread because an unhandled exception on a thread
            // would end the process instead of failing the test.
            var thread = new Thread(() => { try { OutlookManager.Instance.Initialize(); } catch (Exception e) { failure = e; } });
            thread.Start(); // Initialize refuses background threads, so it runs on a foreground one
            thread.Join();
            Assert.IsType<OutlookComWrapperException>(failure);
            // After the failed Initialize, MapiNamespace throws the wrapper exception too.
            Assert.Throws<OutlookComWrapperException>(() => OutlookManager.Instance.MapiNamespace);
        }

        [Fact]
        public void WrapperCallsTheObjectByNameAndCastsByItsOutlookClass()
        {
            var mail = new FakeOutlookItem(OlObjectClass.olMail, "Invoice");
            // Wrap returns an Item proxy whose members forward by name to the fake.
            var item = (Item)COMWrapper.Wrap(mail, typeof(Item));

            Assert.Equal("Invoice", item.Subject);
            // Setting a property through the proxy writes through to the fake.
            item.Subject = "Invoice 2";
            Assert.Equal("Invoice 2", mail.Subject);
            // Class is olMail, so the proxy casts to MailItem but not to TaskItem.
            Assert.True(item is MailItem);
            Assert.False(item is TaskItem);
            Assert.Equal(OlImportance.olImportanceHigh, ((MailItem)item).Importance);
            item.Display(false);
            Assert.Equal(1, mail.Displayed);
        }

        [Fact]
        public void TheRecurringItemQuestionOffersTheOccurrenceFirst()
        {
            var task = (Item)COMWrapper.Wrap(new FakeOutlookItem(OlObjectClass.olTask, new string('x', 60)), typeof(Item));
            // Brand id and resource manager are saved here and restored in finally; this restore
            // passes no language list.
            string brandId = BrandManager.BrandId;
            ResourceManager brand = BrandManager.ResourceManager;
            BrandManager.Register("CS", new NamedBrand()); // forms take their title from the brand
            try
            {
                using (var form = new OpenRecurringOutlookItemForm { Item = task })
                {
                    // After translation, the form offers the occurrence as its default choice and
                    // takes its title from the office string.
                    form.PerformTranslation();
                    Assert.Equal(OpenRecurringOutlookItemForm.OpenRecurringOutlookItemChoice.Occurrence, form.Choice);
                    Assert.Equal(OfficeStrings.OpenRecurringOutlookItemForm_OpenRecurringItem, form.Text);
                }
            }
            finally
            {
                BrandManager.Register(brandId, brand);
            }
        }

        [Fact]
        public void TasksAreEnumeratedFromAFolderSortedByDueDateSkippingOtherItems()
        {
            // One mail and one task contain "call", and a second task does not.
            var items = new FakeItems(new FakeOutlookItem(OlObjectClass.olMail, "call back"),
                                      new FakeOutlookItem(OlObjectClass.olTask, "call client"),
                                      new FakeOutlookItem(OlObjectClass.olTask, "file return"));
            var folder = (MAPIFolder)COMWrapper.Wrap(new FakeFolder(items), typeof(MAPIFolder));

            // The "call" filter keeps "call back" and "call client", and the mail is skipped by
            // its class, leaving one task.
            List<TaskItem> tasks = Tasks.Enumerate("call", folder).ToList();

            Assert.Equal(new[] { "call client" }, tasks.Select(t => t.Subject));
            Assert.Equal(new DateTime(2026, 1, 5), tasks[0].StartDate);
            // Enumerate sorts the items by "[DueDate]" and turns on IncludeRecurrences.
            Assert.Equal("[DueDate]", items.SortedBy);
            Assert.True(items.IncludeRecurrences);
        }

        [Fact]
        public void AFailingCallIsReportedAsCancelledAndADisposedWrapperReleasesItsObject()
        {
            var mail = new FakeOutlookItem(OlObjectClass.olMail, "x");
            var item = (Item)COMWrapper.Wrap(mail, typeof(Item));

            // The COMException from Save comes back as OutlookComWrapperException, marked as
            // cancelled and carrying the original error code.
            var failure = Assert.Throws<OutlookComWrapperException>(() => item.Save());
            Assert.True(failure.OperationCancelled);
            Assert.Equal(-2147221229, failure.ErrorCode);
            // FakeItems has no ItemAdd event, so subscribing through the wrapper throws the
            // wrapper exception.
            Assert.Throws<OutlookComWrapperException>(() => ((Items)COMWrapper.Wrap(new FakeItems(), typeof(Items))).ItemAdd += delegate { });

            // Disposing the wrapper disposes the wrapped object, and any later member access
            // throws ObjectDisposedException.
            item.Dispose();
            Assert.True(mail.Disposed);
            Assert.Throws<ObjectDisposedException>(() => item.Subject);
        }
    }
}
