using System;
using System.IO;
using Jint;
using Xunit;

namespace FarPoint.Web.Spread.Tests
{
    public class ClientScriptTests
    {
        // A grid as the renderers write it: the data field, command bar images, a viewport of three rows and three
        // columns, a button cell at row 2, column 2.
        private const string Grid = @"
            function el(tag, attrs, parent) {
                var e = document.createElement(tag);
                for (var n in attrs) e.setAttribute(n, attrs[n]);
                return parent.appendChild(e);
            }
            var form = el('form', {}, document), grid = el('span', { id: 'G', RalraNo: 'Spread' }, form);
            el('input', { id: 'G_data', data: '<root><data></data><state><selection></selection><activeRow>-1</activeRow></state></root>' }, grid);
            ['Copy', 'Clear', 'Paste', 'Update'].forEach(function (n) { el('img', { id: 'G_' + n, disabled: 'true' }, grid); });
            var view = el('table', { id: 'G_viewport' }, grid), changed = [];
            [0, 1, 2].forEach(function (c) { el('col', { FpCol: c }, view); });
            for (var r = 0; r < 3; r++) {
                var tr = el('tr', { RalraNo: 'r', FpKey: r }, view);
                for (var c = 0; c < 3; c++) el('td', {}, tr).textContent = 'r' + r + 'c' + c;
            }
            var cell = function (r, c) { return view.rows[r].cells[c]; }, button = el('input', { type: 'button' }, cell(2, 2));
            the_ralraNo.Init(grid);
            the_ralraNo.AttachEvent(grid, 'DataChanged', function (e) { changed.push(e.row + ',' + e.col); });
            var texts = function () { return view.rows.map(function (tr) { return tr.cells.map(function (td) { return td.textContent.replace(/\u00a0/g, ''); }).join('|'); }).join(' / '); };
            var posted = function () { grid.UpdatePostbackData(); return decodeURIComponent(document.getElementById('G_data').value); };";

        [Fact]
        public void TheGridScriptCutsAndPastesTheSelectionEndsEditsAndPostsCellRowAndSortCommands()
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));
            var engine = new Engine();
            engine.Execute(File.ReadAllText(Path.Combine(root, "tests", "FarPoint.Web.Spread.Tests", "Dom.js")));
            engine.Execute(File.ReadAllText(Path.Combine(root, "009_FarPointWebSpread", "src", "htc", "ralrano.js")));
            engine.Execute(Grid);

            // Cut (the command bar's Clear) of a 2x2 range selected by click and shift+click, pasted at row 2.
            engine.Execute("cell(0, 0).dispatch('click', {}); cell(1, 1).dispatch('click', { shiftKey: true }); grid.Clear();" +
                "cell(2, 0).dispatch('click', {}); grid.Paste();");
            Assert.Equal("||r0c2 / ||r1c2 / r0c0|r0c1|r2c2", engine.Evaluate("texts()").AsString());
            Assert.Contains("<row key=\"1\"><cell key=\"0\"></cell><cell key=\"1\"></cell></row>" +
                "<row key=\"2\"><cell key=\"0\">r0c0</cell><cell key=\"1\">r0c1</cell></row>", engine.Evaluate("posted()").AsString());
            Assert.True(engine.Evaluate("document.getElementById('G_Paste').getAttribute('disabled')").IsNull());

            // An open edit ends with its text kept; a button cell becomes the active cell before its post.
            engine.Execute("cell(0, 2).dispatch('dblclick', {}); cell(0, 2).getElementsByTagName('input')[0].value = 'typed';" +
                "grid.EndEdit(); the_ralraNo.CellClicked(button);");
            Assert.Equal("||typed", engine.Evaluate("texts().split(' / ')[0]").AsString());
            string data = engine.Evaluate("posted()").AsString();
            Assert.Contains("<cell key=\"2\">typed</cell>", data);
            Assert.Contains("<activerow>2</activerow>", data);
            Assert.Contains("<activecolumn>2</activecolumn>", data);
            Assert.Equal("0,0 0,1 1,0 1,1 2,0 2,1 0,2", engine.Evaluate("changed.join(' ')").AsString());

            // Opening a child view posts ExpandView with its row, a header's sort SortColumn with its column, the grid
            // being the event target.
            engine.Execute("the_ralraNo.ExpandRow(grid, 1);");
            Assert.Equal("G ExpandView,1 true", engine.Evaluate("form.elements.__EVENTTARGET.value + ' ' + form.elements.__EVENTARGUMENT.value + ' ' + form.submitted").AsString());
            engine.Execute("the_ralraNo.SortColumn(grid, 2);");
            Assert.Equal("SortColumn,2", engine.Evaluate("form.elements.__EVENTARGUMENT.value").AsString());
        }
    }
}
