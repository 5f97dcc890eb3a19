/*
 * Runs the grid's client script in Jint over a small DOM, checks what it shows and what it posts,
 * and in two tests replays the post against the 071 pages served by Site, checking the rendered
 * grid or the database. Script builds the grid elements every script test shares and then runs
 * that test's own script. Page is an .aspx template whose SHEET placeholder takes a test's sheet
 * setup. The load-on-demand test passes data both ways: the script's request goes to the server as
 * a postback, and the server's HTML goes back to the script as the request's answer.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using Jint;
using Xunit;

namespace FarPoint.Web.Spread.Tests
{
    // Check box and list cells, locked cells, grouped editing and load on demand: the grid's client script makes the
    // post, the pages take it.
    public class ClientEditTests
    {
        /// <summary>
        /// Page_Load fills the sheet only on the first Get and returns at once on postbacks, so
        /// each later post acts on the state the earlier requests left rather than on a newly
        /// filled sheet.
        /// </summary>
        private const string Page = @"<%@ Page Language=""C#"" %>
<%@ Register Assembly=""FarPoint.Web.Spread"" Namespace=""FarPoint.Web.Spread"" TagPrefix=""FarPoint"" %>
<script runat=""server"">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack) return;
        FarPoint.Web.Spread.SheetView sheet = RalraNo1.ActiveSheetView;
        SHEET
    }
</script>
<html><body><form id=""form1"" runat=""server""><FarPoint:RalraNo ID=""RalraNo1"" runat=""server""><Sheets><FarPoint:SheetView /></Sheets></FarPoint:RalraNo></form></body></html>";

        // The grid script over a grid element RalraNo1 (its data field, viewport and the given elements).
        private static Engine Script(string grid)
        {
            // The tests folder and 009_FarPointWebSpread are both looked up two folders above the
            // test's base directory.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));
            var engine = new Engine();
            engine.Execute(File.ReadAllText(Path.Combine(root, "tests", "FarPoint.Web.Spread.Tests", "Dom.js")));
            engine.Execute(File.ReadAllText(Path.Combine(root, "009_FarPointWebSpread", "src", "htc", "ralrano.js")));
            // The test's own script is joined onto this one in a single Execute, so it can use el,
            // form, grid, view and posted; posted calls UpdatePostbackData first, so pending edits
            // reach the data field before it is decoded.
            engine.Execute(@"function el(tag, attrs, parent) {
                    var e = document.createElement(tag);
                    for (var n in attrs) e.setAttribute(n, attrs[n]);
                    return parent.appendChild(e);
                }
                var form = el('form', {}, document), grid = el('span', { id: 'RalraNo1', name: 'RalraNo1', RalraNo: 'Spread' }, form);
                el('input', { id: 'RalraNo1_data', data: '<root><data></data><state></state></root>' }, grid);
                var view = el('table', { id: 'RalraNo1_viewport' }, grid);
                var posted = function () { grid.UpdatePostbackData(); return decodeURIComponent(document.getElementById('RalraNo1_data').value); };" + grid);
            return engine;
        }

        /// <summary>
        /// Columns carry FpCol keys 0, 3 and 5 and the row carries FpKey 1, so the post names cells
        /// by those keys: the office list posts as cell 3 and the check box as cell 5. The
        /// read-only ID cell gets a paste of the office cell copied just before it, then a
        /// double-click, and must still read 2.
        /// </summary>
        [Fact]
        public void Page071TakesTheCheckBoxAndListCellsTheScriptPostsAndTheScriptEditsNoLockedCell()
        {
            // Row 1 of 071's grid: the locked EmployeeID (pasted into and double-clicked), the office list and the FullTime
            // check box, each cell showing its own control; the check box column's editor.
            Engine engine = Script(@"
                [0, 3, 5].forEach(function (c) { el('col', { FpCol: c }, view); });
                var tr = el('tr', { RalraNo: 'r', FpKey: 1 }, view), id = el('td', { FpCellType: 'readonly' }, tr);
                id.textContent = '2';
                var office = el('select', {}, el('td', {}, tr)), full = el('input', {}, el('div', {}, el('td', { FpEditorID: 'RalraNo1_e5' }, tr)));
                var editor = el('input', {}, el('div', { id: 'RalraNo1_e5', FpEditor: 'CheckBox' }, grid));
                full.type = editor.type = 'checkbox';
                the_ralraNo.Init(grid);
                tr.cells[1].dispatch('click', {});
                grid.Copy();
                id.dispatch('click', {});
                grid.Paste();
                id.dispatch('dblclick', {});
                office.value = '3';
                office.dispatch('change', {});
                full.dispatch('dblclick', {});
                editor.checked = true;
                grid.EndEdit();");
            Assert.Equal("2", engine.Evaluate("id.textContent").AsString());
            // After EndEdit the in-cell box is ticked from the editor's value and is still inside
            // the row's third cell.
            Assert.True(engine.Evaluate("full.checked && full.parentNode.parentNode == tr.cells[2]").AsBoolean());
            string ticked = engine.Evaluate("posted()").AsString();
            // Unticked right in the cell, the post taken in the box's own click handler (as an AutoPostBack box posts).
            engine.Execute("var unticked; full.addEventListener('click', function () { unticked = posted(); }); full.checked = false; full.dispatch('click', {});");
            // The ticked post holds both of row 1's edits: office 3 and the box as True.
            Assert.Contains("<row key=\"1\"><cell key=\"3\">3</cell><cell key=\"5\">True</cell></row>", ticked);
            string unticked = engine.Evaluate("unticked").AsString();
            // Read inside the box's click handler, the post already has the cell's new value.
            Assert.Contains("<cell key=\"5\">false</cell>", unticked);

            using (var db = new CrudDatabase())
            using (var site = new Site("071_SpreadASPCRUD", db.WebConfig))
            {
                site.Get("ADO_NET_Binding.aspx");
                // The ticked post goes first and the unticked post second, each a separate Update.
                foreach (string data in new[] { ticked, unticked })
                {
                    // Keys here are single digits (3 and 5), so edits[0] is the office cell and
                    // edits[1] the check box.
                    var edits = Regex.Matches(data, "<cell key=\"(\\d)\">([^<]*)</cell>");
                    // Both posted cells are written to row 1 of the page's grid, the row that
                    // holds EmployeeID 2.
                    site.PostBack("ADO_NET_Binding.aspx", "RalraNo1", "Update", site.GridData("RalraNo1", 1, 5,
                        1, edits[0].Groups[1].Value, edits[0].Groups[2].Value, 1, edits[1].Groups[1].Value, edits[1].Groups[2].Value));
                }
                // Both posts carry office 3, so the row keeps it after the second, unticked post.
                Assert.Equal(3, Convert.ToInt32(db.Scalar("SELECT OfficeID FROM Employees WHERE EmployeeID = @id", new SqlParameter("@id", 2))));
            }
        }

        [Fact]
        public void AnUpdateOfAGroupedSheetWritesEachPostedCellToItsRowAndGroupsAgainAfter()
        {
            using (var site = new Site("071_SpreadASPCRUD"))
            {
                // Column 0 alternates A, B, A, B and column 1 holds v0 to v3, so grouping on
                // column 0 puts v0 and v2 under A and v1 and v3 under B.
                File.WriteAllText(Path.Combine(site.Folder, "Group.aspx"), Page.Replace("SHEET", @"sheet.RowCount = 4;
                    sheet.ColumnCount = 2;
                    sheet.AllowGroup = true;
                    for (int i = 0; i < 4; i++) { sheet.SetValue(i, 0, i % 2 == 0 ? ""A"" : ""B""); sheet.SetValue(i, 1, ""v"" + i); }"));
                site.Get("Group.aspx");
                // Group must come before ExpandView and Update, because each post acts on the
                // state the one before it left.
                site.PostBack("Group.aspx", "RalraNo1", "Group,0");
                site.PostBack("Group.aspx", "RalraNo1", "ExpandView,3");

                // Rows: A, v0, v2, B (collapsed). v0 moves to group B; v2, posted after it, is still changed; B stays closed.
                site.PostBack("Group.aspx", "RalraNo1", "Update", site.GridData("RalraNo1", 1, 0, 1, 0, "B", 2, 1, "w2"));
                // Only the visible data cells carry this style. v0's row now sits under group B,
                // which stays closed, so the one data row left is A's former v2 row, which reads A
                // and w2.
                var cells = Regex.Matches(site.Html, "<td style=\"overflow:hidden;\">([^<]*)</td>");
                Assert.Equal("A w2", string.Join(" ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<Match>(cells), m => m.Groups[1].Value)));
                // A plus.gif right before B shows that B's group is still collapsed after the
                // update regrouped its rows.
                Assert.Matches("plus.gif\"[^>]*/>B", site.Html);
            }
        }

        /// <summary>
        /// The scroller is 100 pixels tall over 110 of content. At scrollTop 0 it is 10 short of
        /// the bottom and sends nothing. At scrollTop 10 it reaches the bottom (10 + 100 = 110) and
        /// sends its request through the XMLHttpRequest defined in the script. That object keeps
        /// the request in sent, and the FormData defined there fills its body from the form's named
        /// inputs.
        /// </summary>
        [Fact]
        public void ALoadOnDemandSheetScrolledToItsLastRowLoadsTheNextRowsUnderIt()
        {
            // The first five of 30 rows with their row headers (and the row headers' padding row); the form goes in the
            // background.
            Engine engine = Script(@"
                grid.setAttribute('loadOnDemand', 'true');
                grid.setAttribute('totalRowCount', '30');
                var loaded = el('input', { id: 'RalraNo1_LoadInfo' }, grid), headers = el('table', { id: 'RalraNo1_rh' }, grid);
                loaded.name = 'RalraNo1$LoadInfo';
                loaded.value = '5';
                for (var r = 0; r < 5; r++) {
                    el('td', {}, el('tr', { RalraNo: 'r', FpKey: r }, view)).textContent = 'item' + r;
                    el('td', {}, el('tr', { RalraNo: 'rh', FpKey: r }, headers)).textContent = r + 1;
                }
                el('tr', {}, headers);
                var sent, texts = function (table) { return table.rows.map(function (tr) { return tr.textContent.trim(); }).join(' '); };
                function FormData(form) { var data = this; form.getElementsByTagName('input').forEach(function (e) { if (e.name) data[e.name] = e.value; }); }
                function XMLHttpRequest() { sent = this; }
                XMLHttpRequest.prototype = { open: function () { }, send: function (body) { this.body = body; } };
                var scroller = el('div', { id: 'RalraNo1_view' }, grid);
                scroller.clientHeight = 100;
                scroller.scrollHeight = 110;
                scroller.scrollTop = 0;
                the_ralraNo.Init(grid);
                scroller.dispatch('scroll', {});
                var early = sent;
                scroller.scrollTop = 10;
                scroller.dispatch('scroll', {});");
            // Nothing was sent while the view had not yet reached its last row.
            Assert.True(engine.Evaluate("early === undefined").AsBoolean());

            using (var site = new Site("071_SpreadASPCRUD"))
            {
                // The sheet holds 30 rows on one page, renders the first 5 and loads 5 more each
                // time.
                File.WriteAllText(Path.Combine(site.Folder, "Lod.aspx"), Page.Replace("SHEET", @"sheet.RowCount = 30;
                    sheet.ColumnCount = 1;
                    sheet.PageSize = 30;
                    sheet.LoadInitRowCount = 5;
                    sheet.LoadRowIncrement = 5;
                    sheet.AllowLoadOnDemand = true;
                    for (int i = 0; i < 30; i++) sheet.SetValue(i, 0, ""item"" + i);"));
                // The first Get renders only rows item0 to item4.
                Assert.DoesNotContain("item5", site.Get("Lod.aspx"));
                // The request's event target and argument are sent as an ordinary postback, and
                // the answer is the whole page's HTML.
                string html = site.PostBack("Lod.aspx", engine.Evaluate("sent.body.__EVENTTARGET").AsString(), engine.Evaluate("sent.body.__EVENTARGUMENT").AsString());

                // The answer as a browser parses it: its rows of the view and row headers, its hidden fields.
                string answer = "<div>";
                // Rows marked r go to the viewport table and rows marked rh to the row header
                // table, each under the id the script looks up.
                foreach (var part in new[] { ("r", "viewport"), ("rh", "rh") })
                {
                    answer += "<TABLE id=\"RalraNo1_" + part.Item2 + "\">";
                    foreach (Match row in Regex.Matches(html, "<tr RalraNo=\"" + part.Item1 + "\".*?</tr>", RegexOptions.Singleline))
                        answer += row.Value.Replace("<tr", "<TR").Replace("</tr>", "</TR>").Replace("<td", "<TD").Replace("</td>", "</TD>");
                    answer += "</TABLE>";
                }
                // The page's hidden inputs follow the two tables in the answer.
                foreach (Match field in Regex.Matches(html, "<input[^>]*type=\"hidden\"[^>]*>"))
                    answer += field.Value;
                engine.SetValue("answer", answer + "</div>");
                // Setting responseText and calling onload passes the answer to the script as its
                // request's result.
                engine.Execute("sent.responseText = answer; sent.onload();");
            }
            // The first five rows are followed by the five loaded under them, in order.
            Assert.Equal("item0 item1 item2 item3 item4 item5 item6 item7 item8 item9", engine.Evaluate("texts(view)").AsString());
            // The trailing space is the padding row's empty text, which is still last after the
            // new headers go in above it.
            Assert.Equal("1 2 3 4 5 6 7 8 9 10 ", engine.Evaluate("texts(headers)").AsString());
            // Joined into one string, the LoadInfo field and the form's event argument must read
            // 10.
            Assert.Equal("10", engine.Evaluate("loaded.value + form.elements.__EVENTARGUMENT.value").AsString());
        }
    }
}
