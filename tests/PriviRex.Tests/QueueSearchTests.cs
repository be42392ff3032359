/*
 * Drives the queue search screens end to end through the Phone helpers. SearchPage signs in, opens
 * the search from the main page's detail and returns the tabbed page, and each test then reads the
 * view model bound to one tab. A search starts with a tap on the find button. Result waits until
 * the busy flag clears and a result with the expected child's name arrives, then returns the only
 * result. Empty input, invalid input, a found child and a child not in the queue are checked in
 * turn on the same page.
 */
using System;
using System.Linq;
using PriviRex.Renderers;
using PriviRex.ViewModels;
using PriviRex.ViewModels.SearchInQueue;
using PriviRex.Views;
using PriviRex.Views.SearchInQueue;
using Xamarin.Forms;
using Xunit;

namespace PriviRex.Tests
{
    public class QueueSearchTests
    {
        private static SearchInQueueTabbedPage SearchPage()
        {
            MenuTests.MainPage(Phone.AigulIin, Phone.AigulPhone);
            Phone.Tap(Phone.Button(Phone.WaitForPage<MasterDetailPageDetail>(), "Поиск в очереди"));
            Phone.WaitForPage<ByXin>();
            // The by-IIN page sits inside the tabbed page, so its Parent is the page this method
            // returns.
            return (SearchInQueueTabbedPage)Phone.Current.Parent;
        }

        private static QueueNumberViewModel Result(SearchInQueueViewModelBase model, string child)
        {
            // Waiting for the name as well as for IsBusy stops an earlier search's results from
            // ending the wait, and Single then also asserts that exactly one result came back.
            Phone.WaitFor(() => model.Results.Any(r => r.ChildrenFullName.Value == child) && !model.IsBusy, child);
            return model.Results.Single();
        }

        [Fact]
        public void SearchByIinListsTheQueueNumbers()
        {
            var tabs = SearchPage();
            var page = (ByXin)tabs.CurrentPage;
            var model = (SearchByXin)page.BindingContext;
            var entry = Phone.Find<CustomEntry>(page);
            var find = Phone.Button(page, "Найти");

            Phone.Tap(find);
            Phone.Answer("Заполните все поля");

            entry.Text = "201201600007";
            Assert.Contains(page.Descendants().OfType<Label>(), l => l.Text == "Неверный ИИН");
            Phone.Tap(find);
            // While the IIN is marked invalid, the tap leaves the result list empty.
            Assert.Empty(model.Results);

            entry.Text = "201201600006";
            Phone.Tap(find);
            var result = Result(model, "Иванова Мария Сергеевна");
            Assert.Equal(2, result.QueueNumber.Value);
            Assert.Equal(1, result.PrivilageQueueNumber.Value);
            Assert.Equal(new DateTime(2020, 12, 1), result.ChildBirthDate.Value);
            Assert.True(model.HasResult.Value);

            entry.Text = "190820600004";
            Phone.Tap(find);
            Phone.Answer("Ребёнок с таким ИИН в очереди не найден");
        }

        [Fact]
        public void SearchByNameListsTheQueueNumbers()
        {
            var tabs = SearchPage();
            tabs.CurrentPage = tabs.Children.OfType<ByFio>().Single();
            var page = Phone.WaitForPage<ByFio>();
            var model = (SearchByFio)page.BindingContext;
            var entries = page.Descendants().OfType<CustomEntry>().ToList();
            var find = Phone.Button(page, "Найти");

            Phone.Tap(find);
            Phone.Answer("Заполните все поля");

            entries[1].Text = "Т";
            // Typing a letter and then clearing it makes the field show its missing-name message.
            entries[1].Text = "";
            Assert.Contains(page.Descendants().OfType<Label>(), l => l.Text == "Введите имя");

            // A child with no middle name: that field is left as it is.
            entries[0].Text = "Касымова";
            entries[1].Text = "Айша";
            Phone.Find<CustomDatePicker>(page).Date = new DateTime(2023, 4, 15);
            Phone.Tap(find);
            Assert.Equal(0, Result(model, "Касымова Айша").PrivilageQueueNumber.Value);

            entries[0].Text = "Ахметов";
            entries[1].Text = "Тимур";
            entries[2].Text = "Даниярович";
            Phone.Find<CustomDatePicker>(page).Date = new DateTime(2021, 3, 15);
            Phone.Tap(find);
            var result = Result(model, "Ахметов Тимур Даниярович");
            Assert.Equal(1, result.QueueNumber.Value);
            Assert.Equal(0, result.PrivilageQueueNumber.Value);

            // Only the birth date differs from the search that found him, so the not-found answer
            // comes from the date alone.
            Phone.Find<CustomDatePicker>(page).Date = new DateTime(2021, 3, 16);
            Phone.Tap(find);
            Phone.Answer("Ребёнок с такими данными в очереди не найден");
            Assert.Empty(model.Results);
            Assert.False(model.HasResult.Value);
        }
    }
}
