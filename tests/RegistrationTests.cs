/*
 * Tests registering and unregistering the main collection (/rmain, /umain, /sumain) and another
 * collection named by its HxC path (/rcol, /ucol). Each test checks exit codes, the printed output
 * and the registry folders that Machine reads under its own HOME. Each Machine gives a test a
 * fresh temporary root, so no registration carries over between tests.
 */
using System;
using System.IO;
using Xunit;

namespace ZaltaVia.Tests
{
   public class RegistrationTests
   {
      /// <summary>
      /// The namespace is written into HelpDir by WriteCollection, which names its seven files
      /// after it.
      /// </summary>
      const string Main = "Leadtools.Help";

      [Fact]
      public void BadCommandLineExitsOneWithUsage()
      {
         using (Machine m = new Machine())
         {
            // An unknown switch must exit 1 and print the usage text, including the /chkmsdn line.
            Assert.Equal(1, m.Run("/bogus"));
            Assert.Contains("Invalid command line arguments:", m.Output);
            Assert.Contains("/chkmsdn:<version>", m.Output);
         }
      }

      [Fact]
      public void RMainRegistersMainOnce()
      {
         using (Machine m = new Machine())
         {
            m.WriteCollection(m.HelpDir, Main);
            Assert.Equal(0, m.Run("/rmain"));
            Assert.True(m.Registered(Main));
            // Output holds only this second run, so the DoesNotContain proves the run found the
            // namespace and did not register it again.
            Assert.Equal(0, m.Run("/rmain"));
            Assert.Contains("Namespace 'Leadtools.Help' is registered", m.Output);
            Assert.DoesNotContain("Registering namespace", m.Output);
         }
      }

      [Fact]
      public void RMainStopsOnMissingFile()
      {
         using (Machine m = new Machine())
         {
            m.WriteCollection(m.HelpDir, Main);
            // With one of the seven files gone, /rmain must name that file and register nothing,
            // so the files are checked before any registering.
            File.Delete(Path.Combine(m.HelpDir, "Leadtools.Help_K.HxK"));
            Assert.Equal(1, m.Run("/rmain"));
            Assert.Contains("Leadtools.Help_K.HxK", m.Output);
            Assert.False(m.Registered(Main));
         }
      }

      [Fact]
      public void HxtWithoutPluginTitleIsRefused()
      {
         using (Machine m = new Machine())
         {
            m.WriteCollection(m.HelpDir, Main);
            // An HxT with no PluginTitle attribute is refused with exit code 1.
            File.WriteAllText(Path.Combine(m.HelpDir, "Leadtools.Help.HxT"), "<HelpTOC/>");
            Assert.Equal(1, m.Run("/rmain"));
            Assert.Contains("Could not read PluginTitle", m.Output);
         }
      }

      [Fact]
      public void UMainUnregistersMainOnlyWhenEmpty()
      {
         using (Machine m = new Machine())
         {
            m.WriteCollection(m.HelpDir, Main);
            // With nothing plugged in, /umain removes the main namespace.
            m.Run("/rmain");
            Assert.Equal(0, m.Run("/umain"));
            Assert.False(m.Registered(Main));

            string hxc = m.WriteCollection(Path.Combine(m.Root, "col"), "Col");
            // /rcol registers Main again and plugs Col into it. /sumain then still exits 0, but
            // Main stays registered.
            m.Run(String.Format("/rcol:{0}", hxc));
            Assert.Equal(0, m.Run("/sumain"));
            Assert.True(m.Registered(Main));
         }
      }

      [Fact]
      public void RColRegistersAndUColUndoes()
      {
         using (Machine m = new Machine())
         {
            m.WriteCollection(m.HelpDir, Main);
            // The folder name has a space; Machine quotes any argument with a space, so the path
            // arrives as one argument.
            string hxc = m.WriteCollection(Path.Combine(m.Root, "my col"), "Col");

            Assert.Equal(0, m.Run(String.Format("/rcol:{0}", hxc)));
            Assert.True(m.Registered(Main));
            Assert.True(m.Registered("Col"));
            // The HxT holds TOC nodes with Urls Col_A and Col_B, a TOC node without a Url, and a
            // Regular node Col_C. Only the first two become titles. Each title stores an .HxS path
            // beside the HxC, for example "<root>/my col/Col_B.HxS".
            string titles = m.List("Col", "Titles");
            Assert.Contains("\"Col_A\"", titles);
            Assert.Contains("\"Col_B\"", titles);
            Assert.Contains(Path.Combine(m.Root, "my col", "Col_B.HxS"), titles);
            Assert.DoesNotContain("Col_C", titles);
            Assert.Contains("\"Col\"", m.List(Main, "PlugIns"));

            // Removing the only plugged-in collection also removes Main, and a second /ucol must
            // fail.
            Assert.Equal(0, m.Run(String.Format("/ucol:{0}", hxc)));
            Assert.False(m.Registered("Col"));
            Assert.False(m.Registered(Main));
            Assert.Equal(1, m.Run(String.Format("/ucol:{0}", hxc)));
         }
      }

      [Fact]
      public void RColExitsOneOnMissingFileOrFailedStep()
      {
         using (Machine m = new Machine())
         {
            // A missing HxC path must exit 1 and be named in the output.
            Assert.Equal(1, m.Run("/rcol:nowhere/Col.HxC"));
            Assert.Contains("nowhere/Col.HxC", m.Output);

            // A namespace with a space reaches the tool as two arguments, and the tool refuses them.
            m.WriteCollection(m.HelpDir, Main);
            Assert.Equal(1, m.Run(String.Format("/rcol:{0}", m.WriteCollection(Path.Combine(m.Root, "col"), "My Col"))));
            // The run stops before any plug-in step is reported.
            Assert.DoesNotContain("Plug in namespace", m.Output);
         }
      }
   }
}
