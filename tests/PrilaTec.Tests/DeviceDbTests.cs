/*
 * Checks the box's database as the data and business layers change it, along with the manager
 * database's record of boxes. Each test starts from a fresh manager database and plugs a box as J,
 * whose database is copied into temp/. Most calls go through the serial, while OnBox reads the
 * database inside the box's hidden area directly, so its assertions check what reached the box
 * itself.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PrilaTec.Base;
using PrilaTec.BLL.Book;
using PrilaTec.BLL.DB;
using PrilaTec.BLL.Device;
using PrilaTec.DAL;
using PrilaTec.DAL.Book;
using PrilaTec.Models.Book;
using PrilaTec.Net.Response;
using PrilaTec.Utility;
using Xunit;

namespace PrilaTec.Tests
{
    /// <summary>
    /// The box's database as DAL and BLL change it, and the manager's register of boxes.
    /// </summary>
    public class DeviceDbTests
    {
        private const string SN = "SN00000000002";

        private static LocalBook Book(string id, string name)
        {
            // Every book shares size, age, category and domain code, so the tests tell books apart
            // only by id and name.
            return new LocalBook { bookId = id, bookName = name, bookSize = 10, bookAge = 3, cateId = 2, domainClassCode = "08", hasTeachModel = true };
        }

        private static object OnBox(string sql, params SQLiteParameter[] parameters)
        {
            // Opens the box's own database under the hidden area on each call, not the copy kept
            // in temp/.
            return new SQLiteHelper(Boxes.Hidden('J', "pelrazo.db")).ExecuteScalar(sql, parameters);
        }

        [Fact]
        public void UpgradedBoxDatabaseIsRecentAndKeepsItsBooks()
        {
            Boxes.Fresh();
            Boxes.Plug('J', SN);
            // A newly plugged box is not at the recent schema yet.
            Assert.False(DBInitBLL.CheckIsRecentUDiskDB(SN));
            var box = new SQLiteHelper(PathDictionary.DEVICEDBNAME(SN));
            // A readerVersion column and a row using it are added to the copy, so the upgrade must
            // carry that field through to the box.
            box.ExecuteNonQuery("alter table epl_books add readerVersion text", null);
            box.ExecuteNonQuery("insert into epl_books (bookId, bookName, readerVersion) values (@bookId, @bookName, @readerVersion)", new[] { new SQLiteParameter("@bookId", "B0"), new SQLiteParameter("@bookName", "old"), new SQLiteParameter("@readerVersion", "2.1") });

            Assert.True(DBInitBLL.Update101ToRecToUDisk(SN));
            Assert.Equal("2.1", OnBox("select readerVersion from epl_books where bookId = @bookId", new SQLiteParameter("@bookId", "B0")));
            Assert.True(DBInitBLL.CheckIsRecentUDiskDB(SN));
            Assert.Equal(StatusDictionary.UDISKRECENT, OnBox("select remark from epl_initialization"));

            Assert.True(DeviceBookBLL.AddDeviceBook(SN, Book("B1", "first")));
            // Read through the v_epl_books view via the device helper, while the class count below
            // is read on the box itself.
            Assert.Equal("first", SQLiteInitialization.deviceSqliteHelper(SN).ExecuteScalar("select bookName from v_epl_books where bookId = @bookId", new[] { new SQLiteParameter("@bookId", "B1") }));
            // Adding one book also writes one row into epl_book_class.
            Assert.Equal(1L, OnBox("select count(1) from epl_book_class"));
        }

        [Fact]
        public void DeviceBooksAreAddedFoundPinnedAndDeleted()
        {
            Boxes.Fresh();
            Boxes.Plug('J', SN);
            Assert.True(DBInitBLL.Update101ToRecToUDisk(SN));
            Assert.True(DeviceBookBLL.AddDeviceBook(SN, Book("B1", "apple")));
            Assert.True(DeviceBookBLL.AddDeviceBook(SN, Book("B2", "pear")));
            // Adding B1 again replaces the entry rather than duplicating it, so only one B1, named
            // apple again, remains.
            Assert.True(DeviceBookBLL.AddDeviceBook(SN, Book("B1", "apple again")));
            // The course id contains an apostrophe, and every lookup and delete below must still
            // find it.
            var course = new ResponseScheduleBook { bookCode = "C'1", bookName = "course", bookSize = "12", cateId = "3", scheduleTime = "2024-03-05 10:00:00", gradeCode = "G1", teachModelURL = "http://t" };
            Assert.True(DeviceBookBLL.AddDeviceBook(SN, course, new ResponseQueryClassList { classCode = "K1", className = "Class one" }));

            // The expected order is C'1, B2, B1, so re-adding B1 did not move it ahead of B2.
            Assert.Equal(new[] { "C'1", "B2", "B1" }, DeviceBookBLL.SelectDeviceBooks(SN, "").Select(b => b.bookId));
            Assert.Equal("apple again", Assert.Single(DeviceBookBLL.SelectDeviceBooks(SN, "app")).bookName);
            Assert.True(DeviceBookBLL.SelectDeviceBooks(SN, "course")[0].hasTeachModel);
            Assert.Equal("Class one", OnBox("select className from epl_class where classCode = @classCode", new SQLiteParameter("@classCode", "K1")));
            // The schedule time is stored as the timestamp TimeHelper makes for that date and
            // compared as text.
            Assert.Equal(TimeHelper.GetTimeStamp(new DateTime(2024, 3, 5, 10, 0, 0)), OnBox("select cast(time as text) from epl_course_books where bookId = @bookId", new SQLiteParameter("@bookId", "C'1")));
            Assert.True(DeviceBookBLL.ExistDeviceBook(SN, "C'1"));
            // FindExistCourseBooks returns only ids found among course books, while
            // FindExistDeviceBooks below covers both kinds and drops the unknown id.
            Assert.Equal(new object[] { "C'1" }, DeviceBookDAL.FindExistCourseBooks(SN, new[] { "B1", "C'1" }).Rows.Cast<DataRow>().Select(r => r[0]));
            Assert.Equal(new[] { "B1", "C'1" }, DeviceBookBLL.FindExistDeviceBooks(SN, new[] { "B1", "C'1", "none" }).OrderBy(id => id));

            // Pinning puts B1 at the head of the listing, ahead of the newer course book.
            Assert.True(DeviceBookBLL.DeviceBookToTop(SN, "B1"));
            Assert.Equal("B1", DeviceBookBLL.SelectDeviceBooks(SN, "")[0].bookId);

            // Deleting the course book with its class code succeeds, and deleting it again returns
            // false because nothing is left to remove.
            Assert.True(DeviceBookBLL.DeleteDeviceBooks(SN, "C'1", "K1"));
            Assert.False(DeviceBookBLL.ExistDeviceBook(SN, "C'1"));
            Assert.False(DeviceBookBLL.DeleteDeviceBooks(SN, "C'1"));
            Assert.Equal(0L, OnBox("select count(1) from epl_course_books"));
            Assert.Equal(new[] { "B1", "B2" }, DeviceBookBLL.FindAllDeviceBookIds(SN).OrderBy(id => id));

            Assert.True(DeviceBookBLL.ClearDeviceBooks(SN));
            Assert.Empty(DeviceBookBLL.SelectDeviceBooks(SN, ""));
            Assert.Equal(0L, OnBox("select count(1) from epl_books"));
        }

        [Fact]
        public void BoxRecordKeepsActivationFrameworkAndLock()
        {
            Boxes.Fresh();
            Boxes.Plug('J', SN);
            Assert.False(DeviceBLL.CheckActiveToUDisk(SN));
            // The last argument, 50, lands in maxDownloadNum on the box.
            Assert.True(DeviceBLL.ActiveUDisk(SN, 1, new DateTime(2024, 1, 1), new DateTime(2030, 1, 1), 50));
            Assert.True(DeviceBLL.CheckActiveToUDisk(SN));
            Assert.Equal(50L, OnBox("select maxDownloadNum from epl_initialization"));
            Assert.True(DeviceBLL.UNActiveUDisk(SN));
            Assert.False(DeviceBLL.CheckActiveToUDisk(SN));

            // From lib-3Q-2 the remark becomes 3Q, yet the device id stays empty until
            // UpdateFrameworkVersionToUDisk, after which it also reads 3Q.
            Assert.True(DeviceBLL.UpdateFrameworkToUDisk(SN, "lib-3Q-2", "fw1"));
            Assert.Equal("fw1", DeviceBLL.GetFrameworkFromUDisk(SN));
            Assert.Equal("3Q", OnBox("select remark from epl_framework"));
            Assert.Equal(string.Empty, DeviceBLL.GetDeviceIdFromUDisk(SN));
            Assert.True(DeviceBLL.UpdateFrameworkVersionToUDisk(SN, "fw2"));
            Assert.Equal("fw2", DeviceBLL.GetFrameworkFromUDisk(SN));
            Assert.Equal("3Q", DeviceBLL.GetDeviceIdFromUDisk(SN));

            // Afterwards the domain class table on the box holds a row for code 08.
            Assert.True(DBInitBLL.AlterMDDB(SN));
            Assert.Equal("食育", OnBox("select domain_name from epl_domain_class where domain_code = @domainCode", new SQLiteParameter("@domainCode", "08")));
            Assert.True(DBInitBLL.UpdateMDToLock(SN, "1"));
            Assert.Equal("1", DeviceBLL.GetIsAutoLockFromUDisk(SN));
            // After unlocking, the MAC address reads as empty.
            Assert.True(DBInitBLL.UnLockQLToRecToUDisk(SN));
            Assert.Equal(string.Empty, DeviceBLL.GetMacAddressFromUDisk(SN));
            // The device id becomes the last argument, MD.
            Assert.True(DBInitBLL.UpdateMDToRecToUDisk(SN, "fw3", "MD"));
            Assert.Equal("MD", DeviceBLL.GetDeviceIdFromUDisk(SN));
            Assert.True(DBInitBLL.UpdateFrameWork(SN, "fw4"));
            Assert.Equal("fw4", OnBox("select framework from epl_initialization"));
        }

        [Fact]
        public void ManagerRegistersBoxesAndTheirChanges()
        {
            Boxes.Fresh();
            Boxes.Plug('J', SN);
            Assert.True(DBInitBLL.Update101ToRecToUDisk(SN));
            var manager = SQLiteInitialization.managerSqliteHelper;

            // The first call creates the manager's device row, named after the serial because the
            // name passed is empty.
            Assert.True(DeviceBLL.UpdateDeviceToManager(SN, "", "v1", 100, "2024-01-01", "2030-01-01", 1));
            Assert.Equal(SN, manager.ExecuteScalar("select MachineName from device", null));
            // Empty strings and -1 leave fields as they were: the version stays v1, the count 100
            // and activation 1, while the name becomes Box and the end time 2031-01-01.
            Assert.True(DeviceBLL.UpdateDeviceToManager(SN, "Box", "", -1, "", "2031-01-01", -1));
            var row = manager.ExecuteDataTable("select MachineName, Version, MaxBookCount, AuthorityEndTime, IsActivated from device", null).Rows[0];
            Assert.Equal(new object[] { "Box", "v1", 100L, "2031-01-01", 1L }, row.ItemArray);

            // Renaming returns -1 when the name is already the same, 1 when it changes and 0 for a
            // serial with no record.
            Assert.Equal(-1, DeviceBLL.UpdateDeviceNameToManager(SN, "Box"));
            Assert.Equal(1, DeviceBLL.UpdateDeviceNameToManager(SN, "Renamed"));
            Assert.Equal(0, DeviceBLL.UpdateDeviceNameToManager("UNKNOWN000000", "Renamed"));

            Assert.True(DeviceBookBLL.AddDeviceBook(SN, Book("B1", "apple")));
            Assert.Equal(1, DeviceBLL.GetDeviceBookCountFromUDisk(SN));
            // Writing the count returns 1 when it changes the stored value and -1 when the value
            // already matches, as the second call shows.
            Assert.Equal(1, DeviceBLL.UpdateDeviceBookCountToUDisk(SN));
            Assert.Equal(-1, DeviceBLL.UpdateDeviceBookCountToUDisk(SN));
            Assert.Equal(1L, manager.ExecuteScalar("select CurrentBookCount from device", null));
        }
    }
}
