/*
 * Drives the view models through Messenger tokens and commands, with Ui as the user and FileServer
 * as the file host, then checks the results in the manager database, in the box's hidden folder
 * and in the box's own database. Background work is awaited with Ui.Until; the one fixed sleep
 * follows the release of a held download. Box cases start with Boxes.Fresh and Boxes.Plug, each
 * using its own drive letter and the device number SN, and download cases start with
 * ManagerDb.Fresh.
 */
using System.Data.SQLite;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using PrilaTec.Base;
using PrilaTec.BLL.Book;
using PrilaTec.BLL.Login;
using PrilaTec.DAL;
using PrilaTec.Models.Book;
using PrilaTec.Net.Response;
using PrilaTec.Utility;
using PrilaTec.ViewModel;
using Xunit;

namespace PrilaTec.Tests
{
    /// <summary>
    /// The view models' jobs, driven through Messenger as the program drives them.
    /// </summary>
    public class ViewModelTests
    {
        private const string SN = "SN00000000003";

        /// <summary>
        /// Sorting ordinally makes the comparison independent of archive order; an entry under a
        /// subfolder whose name starts with an upper-case letter sorts before lower-case root
        /// entries.
        /// </summary>
        private static string[] Entries(string zip)
        {
            using (var archive = new ZipArchive(File.OpenRead(zip), ZipArchiveMode.Read))
            {
                return archive.Entries.Select(e => e.FullName).OrderBy(n => n, System.StringComparer.Ordinal).ToArray();
            }
        }

        [Fact]
        public void DevicePagesListFilterPinAndBatchDeleteTheBoxBooks()
        {
            Boxes.Fresh();
            var ui = new Ui();
            // With no device, listing and removing each stop at a tip.
            var unloaded = new Device_BookManagerViewModel(null);
            unloaded.GetDeviceBooksCmd.Execute(null);
            Assert.True(ui.Saw("请先连接设备！"));
            unloaded.RemoveSelectedDeviceBooksCmd.Execute(null);
            Assert.True(ui.Saw("未选中任何书籍"));

            Boxes.Plug('K', SN);
            var download = new Panel_DownloadViewModel();
            var device = new Panel_DeviceViewModel();
            // The box's list is loaded only once device info is set, and it starts empty.
            device.Device_Info.SetDeviceInfo(new ResponseDevice { deviceNo = SN, deviceAlias = "Box" });
            Assert.False(device.Device_Info.IsEmpty);
            var manager = device.Device_BookManager;
            Ui.Until(() => manager.CurrentBooks != null, "empty box listed");
            // Seventeen books, B01 to B17, with only B03 named pear; the manager's first page
            // shows 15, so its second page holds the remaining 2.
            for (int i = 1; i <= 17; i++)
            {
                Assert.True(DeviceBookBLL.AddDeviceBook(SN, new LocalBook { bookId = "B" + i.ToString("00"), bookName = (i == 3 ? "pear" : "apple") + i }));
            }
            manager.GetDeviceBooksCmd.Execute(null);
            Ui.Until(() => manager.PageSizeVM.TotalCount == 17 && manager.CurrentBooks?.Count() == 15, "first page");
            int reloads = 0;
            // Counts CurrentBooks changes on both the manager and the import view's device list.
            System.ComponentModel.PropertyChangedEventHandler reloaded = (s, e) => { if (e.PropertyName == "CurrentBooks") Interlocked.Increment(ref reloads); };
            manager.PropertyChanged += reloaded;
            download.DeviceBookVM.PropertyChanged += reloaded;
            for (int round = 0; round < 10; round++)
            {
                // Three reloads at once, as a batch delete sends them; each must end on every
                // book once.
                Interlocked.Exchange(ref reloads, 0);
                for (int i = 0; i < 3; i++)
                {
                    ui.Send(true, MessengeTokens.ChangeDeviceBookCount);
                }
                // Three messages to two view models should give exactly six list changes.
                Ui.Until(() => reloads == 6, "overlapping reloads");
                // After overlapping reloads the import view still counts 17, not a duplicated or
                // partial list.
                Assert.Equal(17, download.DeviceBookVM.BookCount);
                // The import view pages 17 books as 6, 6 and 5, so two Next steps reach the last
                // page of 5.
                download.DeviceBookVM.PageSizeVM.NextCmd.Execute(null);
                download.DeviceBookVM.PageSizeVM.NextCmd.Execute(null);
                Assert.Equal(5, download.DeviceBookVM.CurrentBooks.Count());
                // The manager's second page holds the two oldest books, B02 then B01; because
                // every round repeats the same Next steps and expects the same pages, each reload
                // must bring both views back to their first page.
                manager.PageSizeVM.NextCmd.Execute(null);
                Assert.Equal(new[] { "B02", "B01" }, manager.CurrentBooks.Select(b => b.SourceBook.bookId));
            }

            // A page the view is going through stays as it was while a reload runs.
            var managerPage = manager.CurrentBooks;
            // Pinning B01 below changes the order, yet the sequences already handed out must still
            // yield what they did, so a reload has to publish a new sequence.
            var importPage = download.DeviceBookVM.CurrentBooks;
            var shown = managerPage.Concat<object>(importPage).ToArray();
            Assert.True(DeviceBookBLL.DeviceBookToTop(SN, "B01"));
            Interlocked.Exchange(ref reloads, 0);
            ui.Send(true, MessengeTokens.ChangeDeviceBookCount);
            Ui.Until(() => reloads == 2, "reload under the view");
            Assert.Equal(shown, managerPage.Concat<object>(importPage));

            manager.Keyword = "pear";
            manager.GetDeviceBooksCmd.Execute(null);
            // Only B03 matches "pear", giving a total of 1.
            Ui.Until(() => manager.PageSizeVM.TotalCount == 1 && manager.CurrentBooks.Count() == 1, "keyword");
            // Cleared so that the pin below is checked against all 17 books.
            manager.Keyword = "";

            manager.ToTopDeviceBookCmd.Execute("B05");
            // The pinned book comes first on page one, ahead of B01, which was pinned earlier.
            Ui.Until(() => manager.PageSizeVM.TotalCount == 17 && manager.CurrentBooks?.FirstOrDefault()?.SourceBook.bookId == "B05", "pinned");

            manager.IsBatchMode = true;
            // In batch mode the first two shown, B05 and B01, are selected.
            foreach (var book in manager.CurrentBooks.Take(2))
            {
                book.IsSelected = true;
            }
            manager.RemoveSelectedDeviceBooksCmd.Execute(null);
            Ui.Until(() => manager.PageSizeVM.TotalCount == 15, "batch delete");
            // B05 and B01 are gone and B17 remains, leaving 15.
            Assert.Equal(new[] { "B05", "B01" }, new[] { "B05", "B01", "B17" }.Except(DeviceBookBLL.FindAllDeviceBookIds(SN)));
            // MVVM Light's Messenger holds recipients weakly, so the download panel is kept alive
            // to the end to keep receiving reloads.
            System.GC.KeepAlive(download);
        }

        [Fact]
        public void DownloadCenterFillsTheLocalLibraryOnceAndLeavesNothingOnFailure()
        {
            ManagerDb.Fresh();
            var ui = new Ui();
            // Created before the download so it is registered to see the new book and list it.
            var local = new Download_LocalBooksViewModel();
            using (var server = new FileServer())
            {
                server.Files["D1.png"] = new byte[] { 1, 2, 3 };
                server.Files["D1.zip"] = FileServer.Zip("book.html");
                server.Files["D1_teach.zip"] = FileServer.Zip("teach.html");
                // The cover, the book zip and the teacher package are all served.
                var book = new ResponseBook { bookCode = "D1", bookName = "Downloaded", coverUrl = server.Url + "D1.png", bookUrl = server.Url + "D1.zip", teachModelURL = server.Url + "D1_teach.zip" };
                ui.Send(book, MessengeTokens.StartDownloadBook);
                Ui.Until(() => local.DownloadingBooks.Count == 0 && LocalBookBLL.ExistLocalBook("D1"), "download");
                // The teacher package is merged into the stored book zip: its entry sits under a
                // subfolder next to the book's own entry.
                Assert.Equal(new[] { "Iphone1334\\teach.html", "book.html" }, Entries(PathDictionary.SOURCEBOOKPATH("D1.zip")));
                // The cover is stored as served, all 3 bytes.
                Assert.Equal(3, new FileInfo(PathDictionary.SOURCEBOOKPATH("D1.png")).Length);
                Ui.Until(() => local.LocalBooks?.Any(b => b.SourceBook.bookId == "D1") == true, "listed");

                ui.Send(book, MessengeTokens.StartDownloadBook);
                // A second request for a stored book is refused with a tip that carries the book's
                // name.
                Assert.True(ui.Saw("Downloaded已下载或正在下载"));

                // The cover exists but missing.zip answers 404, so this download fails.
                var broken = new ResponseBook { bookCode = "D2", bookName = "Broken", coverUrl = server.Url + "D1.png", bookUrl = server.Url + "missing.zip" };
                ui.Send(broken, MessengeTokens.StartDownloadBook);
                Ui.Until(() => ui.Saw("Broken下载失败！") && local.DownloadingBooks.Count == 0, "failure");
                Assert.False(LocalBookBLL.ExistLocalBook("D2"));
                // The failed book must leave no library row and no file starting with D2; the path
                // of "x" serves only to find the folder.
                Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(PathDictionary.SOURCEBOOKPATH("x")), "D2*"));
            }
        }

        [Fact]
        public void ImportWritesLocalBooksToTheBoxAndClearEmptiesIt()
        {
            Boxes.Fresh();
            Boxes.Plug('L', SN);
            var ui = new Ui();
            var download = new Panel_DownloadViewModel();
            // Sets the connected device number through a separate device info view model.
            new Device_InfoViewModel().SetDeviceInfo(new ResponseDevice { deviceNo = SN });
            foreach (var code in new[] { "I1", "I2" })
            {
                // Each local file holds its own code as text, so a copy can be checked by content.
                File.WriteAllText(PathDictionary.SOURCEBOOKPATH(code + ".zip"), code);
                File.WriteAllText(PathDictionary.SOURCEBOOKPATH(code + ".png"), code);
                Assert.True(LocalBookBLL.AddLocalBook(new ResponseBook { bookCode = code, bookName = code }));
            }
            // Loads the local list before a book is picked from it.
            download.LocalBookVM.SelectedDefaultDomain();

            download.LocalBookVM.ImportBookCmd.Execute(download.LocalBookVM.LocalBooks.Single(b => b.SourceBook.bookId == "I1"));
            // Importing one book copies its zip and cover into the box's hidden Book folder and
            // records it as a device book, leaving I2 out.
            Ui.Until(() => File.Exists(Boxes.Hidden('L', "Book/I1.zip")) && ui.Saw("导入成功!"), "one book");
            Assert.True(DeviceBookBLL.ExistDeviceBook(SN, "I1"));
            Assert.Equal("I1", File.ReadAllText(Boxes.Hidden('L', "Book/I1.png")));
            Assert.False(DeviceBookBLL.ExistDeviceBook(SN, "I2"));

            download.LocalBookVM.ImportAllBooksCmd.Execute(null);
            // Import all also brings I2.
            Ui.Until(() => File.Exists(Boxes.Hidden('L', "Book/I2.zip")) && DeviceBookBLL.ExistDeviceBook(SN, "I2"), "all books");

            ui.Send(true, MessengeTokens.ClearDeviceBook);
            // Clearing removes the Book folder and every device book record.
            Ui.Until(() => !Directory.Exists(Boxes.Hidden('L', "Book")) && DeviceBookBLL.SelectDeviceBooks(SN, "").Count == 0, "clear");
        }

        [Fact]
        public void CourseImportWritesTheScheduleBooksWithAndWithoutTeacherPackage()
        {
            Boxes.Fresh();
            Boxes.Plug('M', SN);
            var ui = new Ui();
            var course = new Panel_CourseViewModel();
            new Device_InfoViewModel().SetDeviceInfo(new ResponseDevice { deviceNo = SN });
            using (var server = new FileServer())
            {
                server.Files["C1.png"] = new byte[] { 1 };
                server.Files["C1.zip"] = FileServer.Zip("c1.html");
                server.Files["C1_teach.zip"] = FileServer.Zip("t1.html");
                server.Files["C2.png"] = new byte[] { 2 };
                server.Files["C2.zip"] = FileServer.Zip("c2.html");
                course.CurrentClass = new ResponseQueryClassList { classCode = "K1", className = "Class one" };
                // C1 comes with a teacher package and C2 without one; both are scheduled for class
                // K1.
                course.CourseBooks.Add(new Course_BookViewModel(new ResponseScheduleBook { bookCode = "C1", bookName = "Course one", coverUrl = server.Url + "C1.png", bookUrl = server.Url + "C1.zip", teachModelURL = server.Url + "C1_teach.zip", scheduleTime = "2024-03-05 10:00:00", gradeCode = "G1" }));
                course.CourseBooks.Add(new Course_BookViewModel(new ResponseScheduleBook { bookCode = "C2", bookName = "Course two", coverUrl = server.Url + "C2.png", bookUrl = server.Url + "C2.zip", scheduleTime = "2024-03-06 10:00:00", gradeCode = "G1" }));

                course.ImportCurrentBooksCmd.Execute(null);
                Ui.Until(() => !course.ImportVM.IsImporting && File.Exists(Boxes.Hidden('M', "Book/C2.zip")), "course import");
            }
            // C1's zip has the teacher entry merged under the subfolder, while C2's holds only its
            // own entry.
            Assert.Equal(new[] { "Iphone1334\\t1.html", "c1.html" }, Entries(Boxes.Hidden('M', "Book/C1.zip")));
            Assert.Equal(new[] { "c2.html" }, Entries(Boxes.Hidden('M', "Book/C2.zip")));
            Assert.Equal(new byte[] { 2 }, File.ReadAllBytes(Boxes.Hidden('M', "Book/C2.png")));
            Assert.Equal(new[] { "C1", "C2" }, DeviceBookBLL.FindAllDeviceBookIds(SN).OrderBy(id => id));
            // The box's own database records the class name and two course books under K1; the
            // count comes back as a long, hence 2L.
            var box = new SQLiteHelper(Boxes.Hidden('M', "pelrazo.db"));
            Assert.Equal("Class one", box.ExecuteScalar("select className from epl_class where classCode = @classCode", new[] { new SQLiteParameter("@classCode", "K1") }));
            Assert.Equal(2L, box.ExecuteScalar("select count(1) from epl_course_books where classCode = @classCode", new[] { new SQLiteParameter("@classCode", "K1") }));
        }

        [Fact]
        public void CourseImportWithNoRoomOrAFailedDownloadTipsAndTheNextImportStillLands()
        {
            Boxes.Fresh();
            // A 1 MB box against a book of 1536 × 1024 bytes, 1.5 MB, must bring the no-room tip.
            Boxes.Plug('N', SN, capacityMb: 1);
            var ui = new Ui();
            var course = new Panel_CourseViewModel();
            new Device_InfoViewModel().SetDeviceInfo(new ResponseDevice { deviceNo = SN });
            using (var server = new FileServer())
            {
                server.Files["BIG.zip"] = new byte[1536 * 1024];
                server.Files["S1.zip"] = FileServer.Zip("s1.html");
                course.CurrentClass = new ResponseQueryClassList { classCode = "K1", className = "Class one" };
                course.CourseBooks.Add(new Course_BookViewModel(new ResponseScheduleBook { bookCode = "BIG", bookName = "Big", bookUrl = server.Url + "BIG.zip", scheduleTime = "2024-03-05 10:00:00", gradeCode = "G1" }));
                course.ImportCurrentBooksCmd.Execute(null);
                // Each following import is started only once IsImporting has cleared.
                Ui.Until(() => ui.Saw("设备空间不足,无法写入书籍.") && !course.ImportVM.IsImporting, "no room");

                course.CourseBooks.Clear();
                course.CourseBooks.Add(new Course_BookViewModel(new ResponseScheduleBook { bookCode = "GONE", bookName = "Gone", bookUrl = server.Url + "GONE.zip", scheduleTime = "2024-03-05 10:00:00", gradeCode = "G1" }));
                course.ImportCurrentBooksCmd.Execute(null);
                // GONE.zip isn't served, so the answer is 404 and the download-failed tip carries
                // the name "Gone".
                Ui.Until(() => ui.Saw("Gone下载失败！") && !course.ImportVM.IsImporting, "failed download");

                course.CourseBooks.Clear();
                course.CourseBooks.Add(new Course_BookViewModel(new ResponseScheduleBook { bookCode = "S1", bookName = "Small", bookUrl = server.Url + "S1.zip", scheduleTime = "2024-03-06 10:00:00", gradeCode = "G1" }));
                course.ImportCurrentBooksCmd.Execute(null);
                Ui.Until(() => File.Exists(Boxes.Hidden('N', "Book/S1.zip")) && !course.ImportVM.IsImporting, "next import");
            }
            // Only S1 was recorded; the book without room and the failed book left no device
            // records.
            Assert.Equal(new[] { "S1" }, DeviceBookBLL.FindAllDeviceBookIds(SN));
        }

        [Fact]
        public void CourseImportCancelledAfterASecondClickStopsTheHeldBackBookAndTheNextImportLands()
        {
            Boxes.Fresh();
            Boxes.Plug('P', SN);
            var ui = new Ui();
            var course = new Panel_CourseViewModel();
            // A cancel with nothing running must not keep the later imports from working.
            course.ImportVM.CancleCmd.Execute(null);
            new Device_InfoViewModel().SetDeviceInfo(new ResponseDevice { deviceNo = SN });
            using (var server = new FileServer())
            {
                server.Files["SLOW.zip"] = FileServer.Zip("slow.html");
                server.Files["S2.zip"] = FileServer.Zip("s2.html");
                // Holding SLOW.zip on the server keeps the import stuck mid-download.
                server.HeldBack = "SLOW.zip";
                course.CurrentClass = new ResponseQueryClassList { classCode = "K1", className = "Class one" };
                course.CourseBooks.Add(new Course_BookViewModel(new ResponseScheduleBook { bookCode = "SLOW", bookName = "Slow", bookUrl = server.Url + "SLOW.zip", scheduleTime = "2024-03-05 10:00:00", gradeCode = "G1" }));
                course.ImportCurrentBooksCmd.Execute(null);
                Ui.Until(() => server.Held, "held back");
                // A second click while the first import runs, then a cancel; the held book must
                // never reach the box.
                course.ImportCurrentBooksCmd.Execute(null);
                course.ImportVM.CancleCmd.Execute(null);

                course.CourseBooks.Clear();
                course.CourseBooks.Add(new Course_BookViewModel(new ResponseScheduleBook { bookCode = "S2", bookName = "Small", bookUrl = server.Url + "S2.zip", scheduleTime = "2024-03-06 10:00:00", gradeCode = "G1" }));
                // This import runs while the cancelled request is still held, and it must land.
                course.ImportCurrentBooksCmd.Execute(null);
                Ui.Until(() => File.Exists(Boxes.Hidden('P', "Book/S2.zip")) && !course.ImportVM.IsImporting, "next import");

                // Releasing the held request lets the cancelled download get its answer; the
                // one-second sleep gives any late write time to appear before the checks.
                server.Release.Set();
                Ui.Until(() => server.Answered, "answer");
                Thread.Sleep(1000);
            }
            Assert.False(File.Exists(Boxes.Hidden('P', "Book/SLOW.zip")));
            Assert.Equal(new[] { "S2" }, DeviceBookBLL.FindAllDeviceBookIds(SN));
        }

        [Fact]
        public void DownloadMessageCallsBackOnlyWhenTheFileArrived()
        {
            var message = new PrilaTec.ViewModel.Message.MessageDownloadViewModel();
            var arrived = new System.Collections.Generic.List<string>();
            using (var server = new FileServer())
            {
                server.Files["help.pdf"] = new byte[] { 1, 2 };
                // missing.pdf answers 404 and help.pdf exists; each update is awaited until the
                // message hides.
                foreach (var name in new[] { "missing.pdf", "help.pdf" })
                {
                    string path = Path.Combine(Path.GetTempPath(), name);
                    message.Update(new PrilaTec.Models.Message.MessageDownloadContainer { Url = server.Url + name, SavePath = path, SuccessCallback = () => arrived.Add(name) });
                    Ui.Until(() => !message.IsShow, name);
                }
            }
            // Only the file that arrived called back.
            Assert.Equal(new[] { "help.pdf" }, arrived);
        }

        [Fact]
        public void LoginPanelAsksForNameAndPasswordAndClearLoginTurnsAutoLoginOff()
        {
            ManagerDb.Fresh();
            var ui = new Ui();
            Assert.True(LoginBLL.InsertIntoUser("user", true, false, "pw"));
            var panel = new LoginPanelViewModel();
            // The saved user and its AutoSave flag fill the panel, and the panel starts visible.
            Assert.Equal("user", panel.Login.UserName);
            Assert.True(panel.Login.AutoSave);
            Assert.True(panel.IsShow);

            panel.Login.Password = "";
            panel.Login.LoginCmd.Execute(null);
            // An empty password stops the login with a tip.
            Assert.True(ui.Saw("请输入用户名和密码！"));

            panel.Login.Password = "pw2";
            panel.Login.AutoLogin = true;
            panel.IsShow = false;
            // ClearLogin saves the user with AutoLogin off while keeping the typed password "pw2",
            // and shows the hidden panel again.
            ui.Send(true, MessengeTokens.ClearLogin);
            var saved = LoginBLL.GetUserInfo();
            Assert.Equal(0, saved.AutoLogin);
            Assert.Equal("pw2", saved.Password);
            Assert.True(panel.IsShow);
        }
    }
}
