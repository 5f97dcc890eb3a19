// Client script of the web grid (RalraNo). The page calls the_ralraNo.Init(element) for each grid; the command bar,
// pager and header cells call the element's command methods (Update(), Next(), Print()...) or CallBack(command).
// Edited cells, the active cell and scroll positions are kept in the XML of the grid's hidden "data" field
// (<root><data><row key="r"><cell key="c">text</cell></row></data><state>...</state></root>), which the server
// reads back on the next post (URL-encoded); a command posts the form with the grid as the event target.
var the_ralraNo = (function () {
    var commands = ["Update", "Cancel", "Edit", "Add", "Insert", "Delete", "Copy", "Cut", "Paste", "Clear",
        "Next", "Prev", "First", "Last", "Print", "ExportToExcel", "TabLeft", "TabRight"];

    function formOf(spread) {
        var e = spread;
        while (e && e.tagName != "FORM") e = e.parentNode;
        return e || document.forms[0];
    }

    function dataField(spread) {
        return document.getElementById(spread.id + "_data");
    }

    function xml(spread) {
        if (!spread.fpXml) {
            var field = dataField(spread);
            var text = field ? (field.value ? decodeURIComponent(field.value) : field.getAttribute("data")) : null;
            spread.fpXml = new DOMParser().parseFromString(text || "<root><data></data><state></state></root>", "text/xml");
        }
        return spread.fpXml;
    }

    function node(parent, name, key) {
        for (var n = parent.firstChild; n; n = n.nextSibling) {
            if (n.nodeName == name && (key == null || n.getAttribute("key") == key)) return n;
        }
        var created = parent.ownerDocument.createElement(name);
        if (key != null) created.setAttribute("key", key);
        parent.appendChild(created);
        return created;
    }

    function store(spread) {
        var field = dataField(spread);
        if (field && spread.fpXml) field.value = encodeURIComponent(new XMLSerializer().serializeToString(spread.fpXml));
    }

    function enableButton(spread, name) {
        var img = document.getElementById(spread.id + "_" + name);
        if (!img) return;
        img.removeAttribute("disabled");
        var url = img.getAttribute("enabledImg");
        if (url) img.src = url;
    }

    function setActive(spread, row, column) {
        var state = node(xml(spread).documentElement, "state");
        node(state, "activeRow").textContent = row;
        node(state, "activerow").textContent = row;
        node(state, "activeColumn").textContent = column;
        node(state, "activecolumn").textContent = column;
        spread.ActiveRow = row;
        spread.ActiveCol = column;
    }

    function setValue(spread, row, column, text) {
        var data = node(xml(spread).documentElement, "data");
        node(node(data, "row", String(row)), "cell", String(column)).textContent = text;
        enableButton(spread, "Update");
        enableButton(spread, "Cancel");
    }

    function hidden(form, name) {
        var field = form.elements[name];
        if (!field) {
            field = document.createElement("input");
            field.type = "hidden";
            field.name = name;
            field.id = name;
            form.appendChild(field);
        }
        return field;
    }

    function post(spread, command) {
        var form = formOf(spread);
        store(spread);
        hidden(form, "__EVENTTARGET").value = spread.getAttribute("name") || spread.id;
        hidden(form, "__EVENTARGUMENT").value = command;
        form.submit();
    }

    // The model column of a viewport cell: the FpCol of the column element at the cell's position.
    function columnOf(td) {
        var table = td.parentNode;
        while (table && table.tagName != "TABLE") table = table.parentNode;
        var cols = table ? table.getElementsByTagName("col") : [];
        var col = cols[td.cellIndex];
        return col && col.getAttribute("FpCol") != null ? parseInt(col.getAttribute("FpCol"), 10) : td.cellIndex;
    }

    function edit(spread, td) {
        var tr = td.parentNode;
        if (tr.getAttribute("RalraNo") != "r" || td.fpEditor) return;
        var row = tr.getAttribute("FpKey"), column = columnOf(td);
        setActive(spread, row, column);
        var input = document.createElement("input");
        input.type = "text";
        input.style.width = "100%";
        input.value = td.textContent.replace(/\u00a0/g, "");
        td.fpEditor = input;
        td.textContent = "";
        td.appendChild(input);
        input.focus();
        var done = function (keep) {
            if (!td.fpEditor) return;
            td.fpEditor = null;
            var text = input.value;
            td.removeChild(input);
            td.textContent = text.length ? text : "\u00a0";
            if (keep) setValue(spread, row, column, text);
        };
        input.onblur = function () { done(true); };
        input.onkeydown = function (e) {
            if (e.keyCode == 13) { done(true); return the_ralraNo.CancelDefault(e); }
            if (e.keyCode == 27) { done(false); return the_ralraNo.CancelDefault(e); }
        };
    }

    return {
        Init: function (spread) {
            if (!spread) return;
            for (var i = 0; i < commands.length; i++) {
                (function (name) { spread[name] = function () { post(spread, name); }; })(commands[i]);
            }
            spread.CallBack = function (command) { post(spread, command); };
            spread.SetValue = function (row, column, text) { setValue(spread, row, column, text); };
            spread.GetValue = function (row, column) {
                var n = xml(spread).documentElement.getElementsByTagName("data")[0];
                n = n && node(n, "row", String(row));
                n = n && node(n, "cell", String(column));
                return n ? n.textContent : null;
            };
            spread.SetActiveCell = function (row, column) { setActive(spread, row, column); };
            spread.UpdatePostbackData = function () { store(spread); };
            spread.fpDblClick = function (e) {
                var td = e.target;
                while (td && td != spread && td.tagName != "TD") td = td.parentNode;
                if (td && td.tagName == "TD") edit(spread, td);
            };
            var view = document.getElementById(spread.id + "_viewport");
            if (view) view.addEventListener("dblclick", spread.fpDblClick, false);
            var form = formOf(spread);
            if (form) {
                spread.fpSubmit = function () { store(spread); };
                form.addEventListener("submit", spread.fpSubmit, false);
                if (window.__doPostBack && !window.__doPostBack.fpWrapped) {
                    var original = window.__doPostBack;
                    window.__doPostBack = function (target, argument) {
                        var grids = document.querySelectorAll("[RalraNo=Spread]");
                        for (var g = 0; g < grids.length; g++) if (grids[g].UpdatePostbackData) grids[g].UpdatePostbackData();
                        return original(target, argument);
                    };
                    window.__doPostBack.fpWrapped = true;
                }
            }
        },

        Dispose: function (spread) {
            if (!spread) return;
            var view = document.getElementById(spread.id + "_viewport");
            if (view && spread.fpDblClick) view.removeEventListener("dblclick", spread.fpDblClick, false);
            var form = formOf(spread);
            if (form && spread.fpSubmit) form.removeEventListener("submit", spread.fpSubmit, false);
            spread.fpXml = null;
        },

        CancelDefault: function (e) {
            if (e) {
                if (e.preventDefault) e.preventDefault();
                if (e.stopPropagation) e.stopPropagation();
            }
            return false;
        }
    };
})();
