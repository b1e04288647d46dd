/*
 * Exercises the manager database through its business-layer calls, starting each case from a new
 * file made by ManagerDb.Fresh(). The cases cover making the schema and upgrading it, keeping a
 * single saved login, reading and updating settings, and the local library's filtering, paging,
 * lookup and deletion. Book builds the server-shaped record that the library stores, so several
 * expected values read back later trace to the fixed fields it sets.
 */
using System.IO;
using System.Linq;
using PrilaTec.Base;
using PrilaTec.BLL.Book;
using PrilaTec.BLL.DB;
using PrilaTec.BLL.Login;
using PrilaTec.Models.Book;
using PrilaTec.Net.Response;
using Xunit;

namespace PrilaTec.Tests
{
    /// <summary>
    /// The jobs of the manager database: its making and upgrade, the saved login, the settings and
    /// the local library.
    /// </summary>
    public class ManagerDbTests
    {
        /// <summary>
        /// Fixes the category to "7" and the author to "author"; the library case reads these back
        /// as the integer cateId 7 and as bookAuthor, so changing them here changes those
        /// expectations.
        /// </summary>
        private static ResponseBook Book(string code, string name, string domain, string teachUrl = null)
        {
            return new ResponseBook { bookCode = code, bookName = name, domainClassCode = domain, cateId = "7", teachModelURL = teachUrl, authorName = "author" };
        }

        [Fact]
        public void ScriptMakesDatabaseAndUpgradeBringsItToRecentOnce()
        {
            ManagerDb.Fresh();
            Assert.True(File.Exists(PathDictionary.DBNAME()));
            // Running the creation script again on the database Fresh already made is expected to
            // report false.
            Assert.False(DBInitBLL.InitManagerDB(ManagerDb.Script));
            // A book is stored before the upgrade so the last assertion can show the upgrade keeps
            // existing rows.
            Assert.True(LocalBookBLL.AddLocalBook(Book("B1", "kept", "01")));

            // The first upgrade from the given version reports work done and the second reports
            // nothing done, so repeating an upgrade on a recent database must be harmless.
            Assert.True(DBInitBLL.UpdateLocalDBToRecent("1.0.0"));
            Assert.False(DBInitBLL.UpdateLocalDBToRecent("1.0.0"));
            // Five empty filter strings select every stored book.
            Assert.Equal("kept", Assert.Single(LocalBookBLL.SelectLocalBooks("", "", "", "", "")).bookName);
        }

        [Fact]
        public void SavedLoginKeepsOneUserAndItsPasswordOnlyWhenAsked()
        {
            ManagerDb.Fresh();
            // A fresh database has no saved user, and GetUserInfo returns null rather than an
            // empty record.
            Assert.Null(LoginBLL.GetUserInfo());

            Assert.True(LoginBLL.InsertIntoUser("first", true, false, "pw1"));
            // Each insert replaces the saved user, so only "second" is read back; with the third
            // flag set, the password is kept and AutoLogin reads 1.
            Assert.True(LoginBLL.InsertIntoUser("second", false, true, "pw2"));
            var user = LoginBLL.GetUserInfo();
            Assert.Equal("second", user.MemberName);
            Assert.Equal("pw2", user.Password);
            Assert.Equal(1, user.AutoLogin);

            // With both flags off, the saved password becomes an empty string and AutoLogin
            // becomes 0.
            Assert.True(LoginBLL.InsertIntoUser("third", false, false, "pw3"));
            user = LoginBLL.GetUserInfo();
            Assert.Equal("third", user.MemberName);
            Assert.Equal(string.Empty, user.Password);
            Assert.Equal(0, user.AutoLogin);
        }

        [Fact]
        public void SettingsStartAtDefaultsAndKeepUpdates()
        {
            ManagerDb.Fresh();
            var setting = SettingBLL.SelectSetting();
            // On a fresh database the close choice starts at 0 and the download thread count at 5.
            Assert.Equal(0, setting.CloseChoice);
            Assert.Equal(5, setting.DownloadThreadCount);

            // The close choice is passed first and the thread count second; they read back as 1
            // and 3.
            Assert.True(SettingBLL.UpdateSetting(1, 3));
            setting = SettingBLL.SelectSetting();
            Assert.Equal(1, setting.CloseChoice);
            Assert.Equal(3, setting.DownloadThreadCount);
        }

        [Fact]
        public void LocalLibraryFiltersPagesFindsAndDeletes()
        {
            ManagerDb.Fresh();
            for (int i = 1; i <= 5; i++)
            {
                // Adds A1 to A5 in domain 01, and only A1 gets a teach model URL.
                Assert.True(LocalBookBLL.AddLocalBook(Book("A" + i, "apple " + i, "01", i == 1 ? "http://teach" : null)));
            }
            // The quote in this code must survive the later name search, find and delete calls.
            Assert.True(LocalBookBLL.AddLocalBook(Book("P'1", "pear", "02")));

            // Page 1 of size 2 in domain 01 gives a total of 5 and shows A5 then A4, the reverse
            // of the order they were added.
            var first = LocalBookBLL.SelectLocalBooks("01", "", "", "", "", 1, 2, out int total);
            Assert.Equal(5, total);
            Assert.Equal(new[] { "A5", "A4" }, first.Select(b => b.bookId));
            // Five books at two per page split as {A5,A4}, {A3,A2}, {A1}, so page 3 holds only A1.
            var last = LocalBookBLL.SelectLocalBooks("01", "", "", "", "", 3, 2, out total);
            var only = Assert.Single(last);
            Assert.Equal("A1", only.bookId);
            // A stored teach URL gives hasTeachModel true, the string category "7" becomes the
            // integer 7, and the cover path is derived from the id with ".png".
            Assert.True(only.hasTeachModel);
            Assert.Equal(7, only.cateId);
            Assert.Equal("author", only.bookAuthor);
            Assert.Equal(LocalBook.GetLocalBookPath("A1", ".png"), only.bookCoverUrl);

            // The last filter argument matches part of the name: "pea" finds only the pear book.
            Assert.Equal("P'1", Assert.Single(LocalBookBLL.SelectLocalBooks("", "", "", "", "pea")).bookId);
            // Category "7" and name "apple" match the five apple books; a page of size 2 returns
            // two, while total still counts all five.
            Assert.Equal(2, LocalBookBLL.SelectLocalBooks("", "", "", "7", "apple", 1, 2, out total).Count);
            Assert.Equal(5, total);

            // Only stored ids come back, so "none" is dropped; the result order isn't relied on,
            // hence the sort.
            Assert.Equal(new[] { "A2", "P'1" }, LocalBookBLL.FindExistLocalBooks(new[] { "A2", "P'1", "none" }).OrderBy(id => id));
            Assert.True(LocalBookBLL.ExistLocalBook("A3"));
            Assert.True(LocalBookBLL.DeleteLocalBooks("P'1"));
            Assert.True(LocalBookBLL.DeleteLocalBooks(new[] { "A1", "A2" }));
            Assert.False(LocalBookBLL.ExistLocalBook("A2"));
            // Six books minus P'1, A1 and A2 leaves three.
            Assert.Equal(3, LocalBookBLL.SelectLocalBooks("", "", "", "", "").Count);

            Assert.True(LocalBookBLL.ClearLocalBook());
            Assert.Empty(LocalBookBLL.SelectLocalBooks("", "", "", "", ""));
        }
    }
}
