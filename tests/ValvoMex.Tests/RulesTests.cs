/*
 * Unit tests pin down how MainForm picks a sensor value from readings and how Assets serves its
 * embedded payload. R builds a reading that defaults to a Cpu temperature, so most cases give only
 * a name and a value.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace ValvoMex.Tests
{
    public class RulesTests
    {
        static Reading R(string name,float? value,string type="Temperature",string kind="Cpu"){ return new Reading{Name=name,Value=value,Type=type,Kind=kind}; }

        [Fact]
        public void FindTriesNamesInPriorityOrderAndSkipsReadingsWithoutValue()
        {
            var rs=new[]{R("Package",1,"Power"),R("cpu package",null,"Power"),R("CPU Package",2,"Power"),R("CPU Package",3,"Load")};
            // Name order beats list order. "CPU Package" gives 2 even though "Package" (1) comes
            // first in the list, and the Load reading of 3 is left out by its type.
            Assert.Equal(2f,MainForm.Find(rs,"Power","CPU Package","Package"));
            // With only the first two readings, the null-valued one gives nothing, so the next
            // name, "Package", gives 1.
            Assert.Equal(1f,MainForm.Find(rs.Take(2),"Power","CPU Package","Package"));
            Assert.Null(MainForm.Find(rs,"Power","Core"));
        }

        [Fact]
        public void TemperatureLeavesOutLimitsPrefersANamedOneElseTheHighest()
        {
            var limits=new[]{R("Core Distance to TjMax",90),R("Critical Temperature",100),R("TjMax",95),R("Warning Temperature",85),R("GPU Core",99,kind:"Gpu")};
            var named=limits.Concat(new[]{R("Core #1",70),R("CPU Package",50),R("Core #2",60)}).ToArray();
            // The package's 50 wins over the hotter cores. The limit readings and the Gpu reading
            // at 99 never count.
            Assert.Equal(50f,MainForm.Temperature(named,"Cpu"));
            // Without a package reading, the highest core, 70, is taken.
            Assert.Equal(70f,MainForm.Temperature(named.Where(r=>r.Name!="CPU Package"),"Cpu"));
            Assert.Null(MainForm.Temperature(limits,"Cpu"));
        }
    }

    public class AssetsTests
    {
        /// <summary>
        /// Runs once, before any test here uses Assets.
        /// </summary>
        static AssetsTests(){ Assets.Initialize(); }

        [Fact]
        public void LicensesListsEveryNoteInThePayloadUnderItsBanner()
        {
            using var zip=new ZipArchive(typeof(Assets).Assembly.GetManifestResourceStream("Nordadex.Payload")!);
            var notes=zip.Entries.Where(e=>e.FullName.StartsWith("Lisanslar/")&&e.Name!="").ToList();
            Assert.NotEmpty(notes);
            var text=Assets.Licenses();
            // Each note must follow its banner, a CRLF and the platform newline.
            foreach(var e in notes) Assert.Contains("========== "+e.FullName+" ==========\r\n"+Environment.NewLine+Assets.Text(e.FullName),text);
        }

        [Fact]
        public void InstallPathWritesAFreshCopyOfTheSetupEachCall()
        {
            string a=Assets.InstallPath(),b=Assets.InstallPath();
            Assert.NotEqual(a,b);
            var setup=new MemoryStream(); Assets.Open("PawnIO_setup.exe").CopyTo(setup);
            // Both copies must match the embedded setup byte for byte.
            Assert.Equal(setup.ToArray(),File.ReadAllBytes(a)); Assert.Equal(setup.ToArray(),File.ReadAllBytes(b));
        }

        [Fact]
        public void OpenOfAMissingNameThrows()
        {
            Assert.Throws<FileNotFoundException>(()=>Assets.Open("Lisanslar/missing.txt"));
        }
    }
}
