using System.IO;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using Xunit;

namespace Model.Tests
{
    public class AppXmlTests
    {
        [Fact]
        public void ApplicationXml_ChangeSaveReadBack()
        {
            string sFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(sFile, "<HyperApplication Title=\"Demo\" StartClass=\"Demo.Scene\" AssemblyPath=\"Plug/Demo.dll\" LoginType=\"None\"><SectorTable/></HyperApplication>");
            FileApplication ndApp = new FileApplication(sFile, true);
            Assert.Equal("Demo.Scene", ndApp.atStartClass);
            ndApp.atTitle = "Changed";
            Assert.True(ndApp.Save(sFile));

            FileApplication ndBack = new FileApplication(sFile, true);
            Assert.Equal("Changed", ndBack.atTitle);
            Assert.Equal("Plug/Demo.dll", ndBack.atAssemblyPath);
            Assert.NotNull(ndBack.scTable);
            File.Delete(sFile);
        }
    }
}
