/*
 * Exercises the box-facing libraries against simulated boxes built under a temporary folder. One
 * test follows the disk listener through a plug, a swap, a scan with no change and a removal.
 * Another writes a book into a box's hidden area, reads it back and deletes it, checking the
 * free-space and reserved-area figures, the clearing, the CD-ROM image and an unknown serial. The
 * last checks that a box without a licence reads as not activated and cannot be activated.
 */
using System.Collections.Generic;
using System.IO;
using PrilaTec.Base;
using PrilaTec.DLLControls;
using Xunit;

namespace PrilaTec.Tests
{
    /// <summary>
    /// The box as the disk and licence libraries show it: detection, the hidden area, the CD-ROM
    /// area and the licence.
    /// </summary>
    public class BoxTests
    {
        private const string SN = "SN00000000001";

        [Fact]
        public void ListenerRaisesNewForAPluggedBoxAndRemoveWhenItGoes()
        {
            Boxes.Fresh();
            Boxes.Plug('E', SN, false);
            // A serial this short never shows up in the recorded events, so the listener is
            // expected to ignore it.
            Boxes.Plug('F', "SHORT", false);
            var seen = new List<(ListeningStatus, string, char)>();
            var listen = new CalsazaDiskListen();
            listen.CalsazaDiskEventHandlerCB += (sender, e) =>
            {
                foreach (var disk in e.Status == ListeningStatus.NEW ? e.NewDisk : e.RemoveDisk)
                {
                    seen.Add((e.Status, disk.SN, disk.Disk));
                }
            };

            // No scan runs before E is deleted, so E's NEW event must come from Start reporting
            // the boxes already present.
            listen.Start();
            // One box swapped for another between two scans is a new box.
            Directory.Delete(Path.Combine(Boxes.Root, "E"), true);
            Boxes.Plug('G', "SN00000000009", false);
            listen.ListeningCalsazaDisk();
            // A second scan with nothing changed must raise no event, so G is recorded only once.
            listen.ListeningCalsazaDisk();
            Directory.Delete(Path.Combine(Boxes.Root, "G"), true);
            listen.ListeningCalsazaDisk();

            // No REMOVE is expected for E, although it disappears in the same interval in which G
            // appears.
            Assert.Equal(new[] { (ListeningStatus.NEW, SN, 'E'), (ListeningStatus.NEW, "SN00000000009", 'G'), (ListeningStatus.REMOVE, "SN00000000009", 'G') }, seen);
        }

        [Fact]
        public void HiddenAreaTakesKeepsAndLosesFilesAndCountsTheirSpace()
        {
            Boxes.Fresh();
            Boxes.Plug('G', SN, false, 100);
            // The book is 11 × 1024 × 1024 bytes, and the box's free space must drop by exactly
            // that amount once it is written.
            File.WriteAllBytes(PathDictionary.SOURCEBOOKPATH("B1.zip"), new byte[11 * 1024 * 1024]);
            double freeBefore = CalsazaDLLMethod.GetDiskFreeSize(SN);

            Assert.True(CalsazaDLLMethod.WriteBookOrPNGToHidden("B1.zip", SN));
            Assert.True(File.Exists(Boxes.Hidden('G', "Book/B1.zip")));
            Assert.True(CalsazaDLLMethod.CheckFileExistBySncode(@"Book\B1.zip", SN));
            Assert.Equal(11 * 1024 * 1024, freeBefore - CalsazaDLLMethod.GetDiskFreeSize(SN));
            Assert.Equal(0.1, CalsazaDLLMethod.GetDiskCurrentResvAreaSize(SN));
            Assert.Equal(0.01, CalsazaDLLMethod.GetOccupiedResvAreaSize(SN));

            // The local copy is removed first, so the read must recreate it from the box, at full
            // length.
            File.Delete(PathDictionary.FILEPATH("B1.zip"));
            Assert.True(CalsazaDLLMethod.ReadDataFromHidden("B1.zip", SN));
            Assert.Equal(11 * 1024 * 1024, new FileInfo(PathDictionary.FILEPATH("B1.zip")).Length);

            Assert.True(CalsazaDLLMethod.DeleteBookOrPNGToHidden("B1.zip", SN));
            Assert.False(CalsazaDLLMethod.CheckFileExistBySncode(@"Book\B1.zip", SN));
            Assert.True(CalsazaDLLMethod.WriteBookOrPNGToHidden("B1.zip", SN));
            // Clearing removes the Book folder from the hidden area but must keep the box's
            // database there.
            Assert.True(CalsazaDLLMethod.ClearUDiskBooks(SN));
            Assert.False(Directory.Exists(Boxes.Hidden('G', "Book")));
            Assert.True(File.Exists(Boxes.Hidden('G', "pelrazo.db")));

            File.WriteAllText(PathDictionary.ISOPATH("1"), "image");
            Assert.True(CalsazaLicence.UpdateISOToUDisk(SN, PathDictionary.ISOPATH("1")));
            Assert.Equal("image", File.ReadAllText(Path.Combine(Boxes.Root, "G", "cdrom", "uellapiclib1.iso")));

            // An unknown serial gives false or zero rather than an exception.
            Assert.False(CalsazaDLLMethod.WriteBookOrPNGToHidden("B1.zip", "UNKNOWN000000"));
            Assert.False(CalsazaDLLMethod.CheckFileExistBySncode("pelrazo.db", "UNKNOWN000000"));
            Assert.Equal(0, CalsazaDLLMethod.GetDiskFreeSize("UNKNOWN000000"));
        }

        [Fact]
        public void NewBoxIsNotActivatedAndTheRefusingLicenceCannotActivateIt()
        {
            Boxes.Fresh();
            Boxes.Plug('H', SN, false);
            // The box was plugged without opening, and the copy is deleted as well, so the check
            // below is what recreates the copy of the box's database.
            File.Delete(PathDictionary.DEVICEDBNAME(SN));

            Assert.Equal(CalsazaLicence.ActivateEnum.未激活, CalsazaLicence.CheckActiveState('H', SN));
            Assert.True(File.Exists(PathDictionary.DEVICEDBNAME(SN)));
            // Activation with these dates is expected to end in an operation error and to leave no
            // licence file in the hidden area.
            Assert.Equal(CalsazaLicence.ActivateEnum.操作异常, CalsazaLicence.ActivateDevice("2024-01-01", "2030-01-01", SN));
            Assert.False(File.Exists(Boxes.Hidden('H', CalsazaLicence.LICNAME)));
        }
    }
}
