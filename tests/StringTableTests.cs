/*
 * Checks StringTable through its public members. Add ignores a null key, and GetString gives ""
 * for an unknown key. Save writes a "stringtable" element named after the table, with one "string"
 * child per entry. Load merges into what the table already holds: same keys are replaced, other
 * keys are kept, comments are skipped, and each unknown element is logged as a warning.
 */
using System.Linq;
using System.Text;
using System.Xml;
using ArcEngine.Resources;
using Xunit;

namespace Engine.Tests
{
    public class StringTableTests
    {
        [Fact]
        public void SaveWritesOneStringElementPerEntryAndLoadMergesThem()
        {
            StringTable table = new StringTable( "menu" );
            table.Add( "play", "Play" );
            table.Add( "quit", "Quit" );
            table.Add( null, "ignored" );
            Assert.Equal( "", table.GetString( "missing" ) );
            // Sorted before comparing, so the test does not depend on the order in which keys are
            // stored.
            Assert.Equal( new[] { "play", "quit" }, table.GetStrings().OrderBy( k => k ) );

            StringBuilder text = new StringBuilder();
            using( XmlWriter writer = XmlWriter.Create( text ) )
                Assert.True( table.Save( writer ) );
            XmlDocument doc = new XmlDocument();
            doc.LoadXml( text.ToString() );
            Assert.Equal( "stringtable", doc.DocumentElement.Name );
            Assert.Equal( "menu", doc.DocumentElement.GetAttribute( "name" ) );
            Assert.Equal( 2, doc.DocumentElement.SelectNodes( "string" ).Count );

            StringTable loaded = new StringTable( "menu" );
            loaded.Add( "play", "Old" );
            loaded.Add( "keep", "Kept" );
            // The comment should pass silently; the "bogus" element should produce the one
            // warning.
            doc.DocumentElement.AppendChild( doc.CreateComment( "skipped" ) );
            doc.DocumentElement.AppendChild( doc.CreateElement( "bogus" ) );
            string log = Screen.Log( () => Assert.True( loaded.Load( doc.DocumentElement ) ) );

            Assert.Equal( new[] { "Play", "Quit", "Kept" }, new[] { "play", "quit", "keep" }.Select( loaded.GetString ) );
            // The whole log must be exactly this single line, so the comment node added no output.
            Assert.Equal( "[Warning] StringTable : Unknown node element found \"bogus\"\n", log );
        }
    }
}
