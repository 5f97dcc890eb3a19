using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

using Jint;
using Xunit;

namespace FarPoint.Web.Spread.Design4.Tests
{
    public class StyleBorderPageTests
    {
        [Fact]
        public void BorderPagesSetSidesAndPickStylesAsTheStyleEditorDrivesThem()
        {
            // The style editor's Border page loads both embedded pages with its client object as window.external and
            // drives their scripts as below; the browser stand-in runs no script, so they run here over a few browser
            // objects. The client object's events (the page's handlers) log what the pages report.
            object client = Activator.CreateInstance(typeof(DesignerForm).Assembly.GetType("FarPoint.Web.Spread.Design4.Editor.BorderClientObject"), true);
            List<string> seen = new List<string>();
            MethodInfo log = typeof(StyleBorderPageTests).GetMethod(nameof(Seen), BindingFlags.NonPublic | BindingFlags.Static);
            foreach (EventInfo e in client.GetType().GetEvents(BindingFlags.NonPublic | BindingFlags.Instance))
            {
                e.AddMethod.Invoke(client, new object[] { Delegate.CreateDelegate(e.EventHandlerType, seen, log) });
            }
            // Two rows, one column: a loaded side, a side in conflict, a click with another pen, a click clearing a side.
            Assert.Equal("solid medium #000000|true|dashed 2px #ff0000|dashed 2px #ff0000|", Page("BorderEditor", client).Evaluate(@"
                var e = CreateBorderEditor(2, 1), rows = document.getElementsByTagName('tr');
                e.set_BorderStyle('solid medium #000000'); e.set_LeftBorder(); e.set_Conflict('Top', true);
                e.set_BorderStyle('dashed 2px #ff0000'); rows[1].cells[2].dispatch('click'); e.set_MiddleBorder(true);
                var left = e.get_LeftBorder(); rows[3].cells[0].dispatch('click');
                [left, e.get_Conflict('Top'), e.get_RightBorder(), rows[2].cells[1].style.borderTop, e.get_LeftBorder()].join('|');").AsString());
            Assert.Equal("Double", Page("BorderStyle", client).Evaluate(@"var s = CreateBorderStyleEditor(); s.set_Selected('Dashed ');
                document.getElementsByTagName('div').filter(function (d) { return d.textContent == 'Double'; })[0].dispatch('click'); s.get_Selected();").AsString());
            Assert.Equal(new[] { "Left solid medium #000000", "Right dashed 2px #ff0000", "Middle dashed 2px #ff0000", "Left ", "Dashed", "Double" }, seen);
        }

        private static void Seen(List<string> seen, object sender, EventArgs e)
        {
            seen.Add(string.Join(" ", e.GetType().GetProperties().Select(p => p.GetValue(e))));
        }

        private static Engine Page(string name, object client)
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));
            using (StreamReader page = new StreamReader(typeof(DesignerForm).Assembly.GetManifestResourceStream("FarPoint.Web.Spread.Design4.Editor." + name + ".htm")))
            {
                return new Engine().SetValue("external", client)
                    .Execute(File.ReadAllText(Path.Combine(root, "tests/FarPoint.Web.Spread.Tests/Dom.js")))
                    .Execute("window.external = external; document.body = document.appendChild(document.createElement('body'));")
                    .Execute(Regex.Match(page.ReadToEnd(), @"<script>([\s\S]*)</script>").Groups[1].Value);
            }
        }
    }
}
