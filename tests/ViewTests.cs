using System;
using System.IO;
using Xunit;

namespace ZaltaVia.Tests
{
   public class ViewTests
   {
      [Fact]
      public void ViewOpensKeywordTopicOrDefaultPage()
      {
         using (Machine m = new Machine())
         {
            // dexplore.exe is expected to start in Microsoft Shared under the Machine's Common
            // Program Files folder.
            string dir = Path.Combine(m.Root, "cpf", "Microsoft Shared");
            // The text after the comma is the keyword, kept whole despite its space. Without it,
            // the collection's DefaultPage named URL is opened.
            Assert.Equal(0, m.Run("/view:Col,my key"));
            Assert.Contains(Machine.Viewer("dexplore.exe", dir, "/helpcol", "ms-help://Col", "/LaunchFKeywordTopic", "my key"), m.Viewed);
            Assert.Equal(0, m.Run("/view:Col"));
            Assert.Contains(Machine.Viewer("dexplore.exe", dir, "/helpcol", "ms-help://Col", "/LaunchNamedUrlTopic", "DefaultPage"), m.Viewed);
         }
      }

      [Fact]
      public void ViewAltOpensTopicOrAltHref()
      {
         using (Machine m = new Machine())
         {
            // With no link file in HelpDir for ".NET", the topic cannot be found and the run exits
            // 1.
            Assert.Equal(1, m.Run("/viewalt:Codecs", ".NET"));

            File.WriteAllText(Path.Combine(m.HelpDir, "Help2Links.NET.xml"),
               "<Links><TopicKeyword Name=\"Codecs\" Collection=\"Col\" AltHref=\"http://docs.example/codecs.htm\"/></Links>");
            // The link file exists but the main collection does not, so the AltHref opens in
            // iexplore.exe with -nohome.
            Assert.Equal(0, m.Run("/viewalt:Codecs", ".NET"));
            Assert.Contains(Machine.Viewer("iexplore.exe", Path.Combine(m.Root, "cpf"), "-nohome", "http://docs.example/codecs.htm"), m.Viewed);

            m.WriteCollection(m.HelpDir, "Leadtools.Help");
            // Once the main collection's files exist, the keyword opens in the link's Collection.
            // The check begins at /helpcol, so it leaves the viewer's name and folder open.
            Assert.Equal(0, m.Run("/viewalt:Codecs", ".NET"));
            Assert.Contains(Machine.Viewer("/helpcol", "ms-help://Col", "/LaunchFKeywordTopic", "Codecs"), m.Viewed);
         }
      }

      [Fact]
      public void ViewChmOpensHtmlHelpUnderRootDirOrHref()
      {
         using (Machine m = new Machine())
         {
            string root = Path.Combine(m.Root, "product");
            Directory.CreateDirectory(Path.Combine(root, "Help"));
            File.WriteAllText(Path.Combine(root, "Help", "api.chm"), "chm");
            // The version-19 key gets RootDir set to the product folder.
            m.SetKey(@"LEAD Technologies, Inc.\19\LEADTOOLS Document Imaging 19", root);

            Assert.Equal(0, m.Run("/viewchm:api.chm", "topic.htm", "http://docs.example/api.htm", "19"));
            Assert.Contains(Machine.Viewer("HH.exe", root, String.Format("mk:@MSITStore:{0}::topic.htm", Path.Combine(root, "Help", "api.chm"))), m.Viewed);

            Assert.Equal(0, m.Run("/viewchm:api.chm", "topic.htm", "http://docs.example/api.htm", "20"));
            Assert.Contains(Machine.Viewer("iexplore.exe", Path.Combine(m.Root, "cpf"), "-nohome", "http://docs.example/api.htm"), m.Viewed);

            // Without the version argument, the run must exit 1.
            Assert.Equal(1, m.Run("/viewchm:api.chm", "topic.htm", "http://docs.example/api.htm"));
         }
      }
   }
}
