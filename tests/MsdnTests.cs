using System;
using Xunit;

namespace ZaltaVia.Tests
{
   public class MsdnTests
   {
      [Fact]
      public void RMsdnPlugsMainIntoInstalledMsdnAndUMsdnUnplugs()
      {
         using (Machine m = new Machine())
         {
            m.WriteCollection(m.HelpDir, "Leadtools.Help");
            // Only the 9.0 key exists, so the 8.0 check must report it missing. /Q keeps the tool
            // quiet, and its exit code 0 means the namespace was written.
            m.SetKey(@"Microsoft\MSDN\9.0", null);
            Assert.Equal(0, m.Tool("/R", "/N", "/Q", "/Namespace:MS.VSIPCC.v90", "/Description:MSDN", "/Collection:MSDN.HxC"));

            Assert.Equal(0, m.Run("/rmsdn"));
            Assert.Contains("Checking if MSDN '8.0' is installed\nNot found", m.Output);
            // The quotes match the whole value name in the PlugIns values.xml, not a longer name
            // that merely starts with it.
            Assert.Contains("\"Leadtools.Help\"", m.List("MS.VSIPCC.v90", "PlugIns"));

            Assert.Equal(0, m.Run("/umsdn"));
            Assert.DoesNotContain("Leadtools.Help", m.List("MS.VSIPCC.v90", "PlugIns"));
            // With the plug-in already gone, a second /umsdn must fail.
            Assert.Equal(1, m.Run("/umsdn"));
         }
      }

      [Fact]
      public void ChkMsdnTellsInstalledMissingAndUnknown()
      {
         using (Machine m = new Machine())
         {
            // 9.0 is a known version without a key, while 7.0 is refused as invalid. Output keeps
            // only the last run, so the message checked comes from the 7.0 run.
            m.SetKey(@"Microsoft\MSDN\8.0", null);
            Assert.Equal(0, m.Run("/chkmsdn:8.0"));
            Assert.Equal(1, m.Run("/chkmsdn:9.0"));
            Assert.Equal(1, m.Run("/chkmsdn:7.0"));
            Assert.Contains("Invalid MSDN version: 7.0", m.Output);
         }
      }
   }
}
