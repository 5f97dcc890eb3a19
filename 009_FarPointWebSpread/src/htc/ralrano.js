// Client script of the web grid (RalraNo). The page calls the_ralraNo.Init(element) for each grid; the command bar,
// pager and header cells call the element's command methods (Update(), Next(), Print(), SortColumn(column)...) or
// CallBack(command).
// Edited cells, the active cell, the selection and scroll positions are kept in the XML of the grid's hidden "data"
// field (<root><data><row key="r"><cell key="c">text</cell></row></data><state>...</state></root>), which the server
// reads back on the next post (URL-encoded); a command posts the form with the grid as the event target. A click
// selects a cell (shift+click a range); Copy, Cut (the command bar's Clear) and Paste work on the selection in the
// browser. A change made in a cell's own list or check box is an edit of the cell; a load-on-demand sheet adds its next
// rows, loaded in the background, when its view is scrolled to the end. The page's client event handlers (AttachEvent,
// or the element's on<Event>) of the active cell, editing, data, selection and scrolling get an object with the type,
// the grid and, where there is one, the row and column; ActiveCellChanging and EditStart are cancelled by setting its
// cancel to true.
var the_ralraNo = (function () {
    var commands = ["Update", "Cancel", "Edit", "Add", "Insert", "Delete",
        "Next", "Prev", "First", "Last", "Print", "TabLeft", "TabRight"];
    var clip = null; // the texts of the cells last copied or cut (rows of columns), for Paste in any grid of the page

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

    function raise(spread, name, e) {
        e.type = name;
        e.spread = spread;
        e.cancel = false;
        var handlers = ((spread.fpHandlers || {})[name] || []).slice();
        if (typeof spread["on" + name] == "function") handlers.unshift(spread["on" + name]);
        for (var i = 0; i < handlers.length; i++) handlers[i].call(spread, e);
        return !e.cancel;
    }

    function setActive(spread, row, column) {
        if (!raise(spread, "ActiveCellChanging", { row: row, col: column })) return false;
        var state = node(xml(spread).documentElement, "state");
        node(state, "activeRow").textContent = row;
        node(state, "activerow").textContent = row;
        node(state, "activeColumn").textContent = column;
        node(state, "activecolumn").textContent = column;
        spread.ActiveRow = row;
        spread.ActiveCol = column;
        raise(spread, "ActiveCellChanged", { row: row, col: column });
        return true;
    }

    function setValue(spread, row, column, text) {
        var data = node(xml(spread).documentElement, "data");
        node(node(data, "row", String(row)), "cell", String(column)).textContent = text;
        enableButton(spread, "Update");
        enableButton(spread, "Cancel");
        raise(spread, "DataChanged", { row: row, col: column });
    }

    // The viewport cell of a row and model column, if it is on the page.
    function cellAt(spread, row, column) {
        var view = document.getElementById(spread.id + "_viewport");
        for (var r = 0, rows = view ? view.rows : []; r < rows.length; r++) {
            if (rows[r].getAttribute("RalraNo") != "r" || rows[r].getAttribute("FpKey") != String(row)) continue;
            for (var c = 0; c < rows[r].cells.length; c++) if (columnOf(rows[r].cells[c]) == column) return rows[r].cells[c];
        }
        return null;
    }

    function text(td) {
        return td ? td.textContent.replace(/\u00a0/g, "") : "";
    }

    // The text an input posts: a check box its state, "True" or "false", as the check box cell type parses it and the
    // pages' update handlers (071) compare it.
    function valueOf(input) {
        return input.type == "checkbox" ? (input.checked ? "True" : "false") : input.value;
    }

    // Writes a cell as a paste or clear does; a read-only cell keeps its value.
    function write(spread, row, column, value) {
        var td = cellAt(spread, row, column);
        if (!td || td.getAttribute("FpCellType") == "readonly") return;
        setValue(spread, row, column, value);
        td.textContent = value.length ? value : "\u00a0";
    }

    // Calls act(row, column, rowInRange, columnInRange) for each cell of the selected range.
    function eachSelected(spread, act) {
        var s = spread.fpSelection;
        for (var r = 0; s && r < s.rowCount; r++) {
            for (var c = 0; c < s.colCount; c++) act(s.row + r, s.col + c, r, c);
        }
    }

    function paint(spread, on) {
        var color = spread.getAttribute("selectedBackColor") || "#EAECF5";
        eachSelected(spread, function (row, column) {
            var td = cellAt(spread, row, column);
            if (!td) return;
            if (td.fpBack == null) td.fpBack = td.style.backgroundColor;
            td.style.backgroundColor = on ? color : td.fpBack;
        });
    }

    function select(spread, row, column, rowCount, columnCount) {
        paint(spread, false);
        spread.fpSelection = { row: row, col: column, rowCount: rowCount, colCount: columnCount };
        var selection = node(node(xml(spread).documentElement, "state"), "selection");
        selection.textContent = "";
        var range = selection.ownerDocument.createElement("range");
        range.setAttribute("row", row);
        range.setAttribute("col", column);
        range.setAttribute("rowcount", rowCount);
        range.setAttribute("colcount", columnCount);
        selection.appendChild(range);
        paint(spread, true);
        enableButton(spread, "Copy");
        enableButton(spread, "Clear");
        raise(spread, "SelectionChanged", { row: row, col: column });
    }

    function copy(spread) {
        clip = [];
        eachSelected(spread, function (row, column, r) {
            (clip[r] = clip[r] || []).push(text(cellAt(spread, row, column)));
        });
        enableButton(spread, "Paste");
    }

    function paste(spread) {
        var s = spread.fpSelection || { row: Number(spread.ActiveRow), col: Number(spread.ActiveCol) };
        for (var r = 0; clip && r < clip.length; r++) {
            for (var c = 0; c < clip[r].length; c++) write(spread, s.row + r, s.col + c, clip[r][c]);
        }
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
        if (spread.fpEndEdit) spread.fpEndEdit(true);
        store(spread);
        hidden(form, "__EVENTTARGET").value = spread.getAttribute("name") || spread.id;
        hidden(form, "__EVENTARGUMENT").value = command;
        form.submit();
    }

    // Loads the next rows of a load-on-demand sheet: the form goes with the LoadOnDemand command in the background, and
    // the rows of the answer (the server renders only the new ones) are added to the view and its row headers; the
    // answer's hidden fields (view state, rows loaded) take the place of the page's.
    function loadMore(spread) {
        var form = formOf(spread), request = new XMLHttpRequest();
        store(spread);
        hidden(form, "__EVENTTARGET").value = spread.getAttribute("name") || spread.id;
        hidden(form, "__EVENTARGUMENT").value = "LoadOnDemand";
        var body = new FormData(form);
        hidden(form, "__EVENTTARGET").value = hidden(form, "__EVENTARGUMENT").value = "";
        request.onload = function () {
            var answer = new DOMParser().parseFromString(request.responseText, "text/html");
            ["_viewport", "_rh"].forEach(function (part) {
                var from = answer.getElementById(spread.id + part), to = document.getElementById(spread.id + part);
                var keyed = function (table) { return Array.prototype.filter.call(table ? table.rows : [], function (tr) { return tr.getAttribute("FpKey") != null; }); };
                var added = keyed(from), last = keyed(to).pop();
                for (var r = 0; last && r < added.length; r++) last = last.parentNode.insertBefore(added[r], last.nextSibling);
            });
            var fields = answer.getElementsByTagName("input");
            for (var i = 0; i < fields.length; i++) {
                var field = form.elements[fields[i].getAttribute("name")];
                if (field && field != dataField(spread) && fields[i].getAttribute("type") == "hidden") field.value = fields[i].getAttribute("value");
            }
            spread.fpLoading = false;
        };
        request.open("POST", form.action);
        request.send(body);
    }

    // The model column of a viewport cell: the FpCol of the column element at the cell's position.
    function columnOf(td) {
        var table = td.parentNode;
        while (table && table.tagName != "TABLE") table = table.parentNode;
        var cols = table ? table.getElementsByTagName("col") : [];
        var col = cols[td.cellIndex];
        return col && col.getAttribute("FpCol") != null ? parseInt(col.getAttribute("FpCol"), 10) : td.cellIndex;
    }

    // The data row and model column of a viewport cell, or null for a header or other cell.
    function place(td) {
        var tr = td.parentNode;
        return tr.getAttribute("RalraNo") == "r" ? { row: tr.getAttribute("FpKey"), col: columnOf(td) } : null;
    }

    // Edits a cell in its column's editor (the hidden editor element the cell names by FpEditorID, or the grid's
    // default one), shown in the cell while editing, or else in a text box. A read-only cell opens none.
    function edit(spread, td) {
        var at = place(td);
        if (!at || td.fpEditor || td.getAttribute("FpCellType") == "readonly") return;
        var row = at.row, column = at.col;
        if (!setActive(spread, row, column) || !raise(spread, "EditStart", { row: row, col: column })) return;
        var id = td.getAttribute("FpEditorID") || spread.getAttribute("FpDefaultEditorID");
        var holder = id ? document.getElementById(id) : null;
        var input = holder && (/^(INPUT|SELECT|TEXTAREA)$/.test(holder.tagName) ? holder : holder.querySelector("input,select,textarea"));
        var home = holder && holder.parentNode, next = holder && holder.nextSibling, shown = text(td), own = td.querySelector("input"), kept = Array.prototype.slice.call(td.childNodes);
        if (!input) {
            home = null;
            holder = input = document.createElement("input");
            input.type = "text";
            input.style.width = "100%";
        }
        input.value = shown;
        input.checked = own ? own.checked : /^(true|1)$/i.test(shown.trim());
        for (var o = 0; input.options && o < input.options.length; o++) if (input.options[o].text == shown) input.selectedIndex = o;
        td.fpEditor = holder;
        td.textContent = "";
        td.appendChild(holder);
        holder.style.display = "";
        holder.style.position = "static";
        input.focus();
        var done = spread.fpEndEdit = function (keep) {
            if (!td.fpEditor) return;
            td.fpEditor = spread.fpEndEdit = null;
            var value = valueOf(input), label = input.options ? (input.selectedIndex >= 0 ? input.options[input.selectedIndex].text : "") : value;
            td.removeChild(holder);
            if (home) {
                holder.style.display = "none";
                holder.style.position = "absolute";
                home.insertBefore(holder, next);
            }
            td.textContent = own ? "" : label.length ? label : "\u00a0";
            if (own) kept.forEach(function (n) { td.appendChild(n); });
            if (own && keep) own.checked = input.checked;
            if (keep) setValue(spread, row, column, value);
            raise(spread, "EditStopped", { row: row, col: column });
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
            spread.Copy = function () { copy(spread); };
            spread.Cut = spread.Clear = function () {
                copy(spread);
                eachSelected(spread, function (row, column) { write(spread, row, column, ""); });
            };
            spread.Paste = function () { paste(spread); };
            spread.ExpandRow = function (row) { post(spread, "ExpandView," + row); };
            spread.SortColumn = function (column) { post(spread, "SortColumn," + column); };
            // An open edit ends keeping its text; true tells the caller (the designer's update) that editing has ended.
            spread.EndEdit = function () { if (spread.fpEndEdit) spread.fpEndEdit(true); return true; };
            spread.CallBack = function (command) { post(spread, command); };
            spread.SetValue = function (row, column, text) { setValue(spread, row, column, text); };
            spread.GetValue = function (row, column) {
                var n = xml(spread).documentElement.getElementsByTagName("data")[0];
                n = n && node(n, "row", String(row));
                n = n && node(n, "cell", String(column));
                return n ? n.textContent : null;
            };
            spread.SetActiveCell = function (row, column) { setActive(spread, row, column); };
            spread.SetSelectedRange = function (row, column, rowCount, columnCount) { select(spread, row, column, rowCount, columnCount); };
            spread.UpdatePostbackData = function () { store(spread); };
            spread.fpDblClick = function (e) {
                var td = e.target;
                while (td && td != spread && td.tagName != "TD") td = td.parentNode;
                if (td && td.tagName == "TD") edit(spread, td);
            };
            spread.fpClick = function (e) {
                var td = e.target;
                while (td && td != spread && td.tagName != "TD") td = td.parentNode;
                var at = td && td.tagName == "TD" && !td.fpEditor ? place(td) : null;
                if (!at) return;
                var s = spread.fpSelection, row = Number(at.row), column = at.col;
                if (e.shiftKey && s && spread.ActiveRow != null) {
                    var r0 = Number(spread.ActiveRow), c0 = Number(spread.ActiveCol);
                    select(spread, Math.min(r0, row), Math.min(c0, column), Math.abs(row - r0) + 1, Math.abs(column - c0) + 1);
                } else if (setActive(spread, row, column)) {
                    select(spread, row, column, 1, 1);
                }
            };
            // A change made right in a cell's own list (its change) or check box (its click) is an edit of that cell, taken
            // before the control's own handler can post the page (AutoPostBack).
            spread.fpChange = function (e) {
                var td = e.target;
                if ((e.type == "click") != (td.type == "checkbox")) return;
                while (td && td != spread && td.tagName != "TD") td = td.parentNode;
                var at = td && td.tagName == "TD" && !td.fpEditor ? place(td) : null;
                if (at) setValue(spread, at.row, at.col, valueOf(e.target));
            };
            // A load-on-demand sheet asks for its next rows once the view is scrolled to the last row loaded.
            spread.fpScroll = function () {
                raise(spread, "Scroll", {});
                var loaded = document.getElementById(spread.id + "_LoadInfo");
                if (spread.getAttribute("loadOnDemand") == "true" && loaded && !spread.fpLoading &&
                    Number(loaded.value) < Number(spread.getAttribute("totalRowCount")) &&
                    scroller.scrollTop + scroller.clientHeight + 1 >= scroller.scrollHeight) {
                    spread.fpLoading = true;
                    loadMore(spread);
                }
            };
            var range = xml(spread).getElementsByTagName("range")[0];
            if (range) {
                spread.fpSelection = { row: Number(range.getAttribute("row")), col: Number(range.getAttribute("col")),
                    rowCount: Number(range.getAttribute("rowcount")), colCount: Number(range.getAttribute("colcount")) };
            }
            var view = document.getElementById(spread.id + "_viewport");
            if (view) {
                view.addEventListener("dblclick", spread.fpDblClick, false);
                view.addEventListener("click", spread.fpClick, false);
                view.addEventListener("change", spread.fpChange, true);
                view.addEventListener("click", spread.fpChange, true);
            }
            var scroller = document.getElementById(spread.id + "_view");
            if (scroller) scroller.addEventListener("scroll", spread.fpScroll, false);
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
            if (view && spread.fpClick) view.removeEventListener("click", spread.fpClick, false);
            if (view && spread.fpChange) view.removeEventListener("change", spread.fpChange, true);
            if (view && spread.fpChange) view.removeEventListener("click", spread.fpChange, true);
            var scroller = document.getElementById(spread.id + "_view");
            if (scroller && spread.fpScroll) scroller.removeEventListener("scroll", spread.fpScroll, false);
            var form = formOf(spread);
            if (form && spread.fpSubmit) form.removeEventListener("submit", spread.fpSubmit, false);
            spread.fpXml = null;
        },

        ExpandRow: function (spread, row) {
            spread.ExpandRow(row);
        },

        SortColumn: function (spread, column) {
            spread.SortColumn(column);
        },

        // A button cell was clicked: its cell becomes the active one (an open edit is kept) before its post.
        CellClicked: function (button) {
            var td = button, spread = button;
            while (td && td.tagName != "TD") td = td.parentNode;
            while (spread && (!spread.getAttribute || spread.getAttribute("RalraNo") != "Spread")) spread = spread.parentNode;
            if (!td || !spread) return;
            spread.EndEdit();
            var at = place(td);
            if (at) setActive(spread, at.row, at.col);
            store(spread);
        },

        AttachEvent: function (spread, name, handler) {
            spread.fpHandlers = spread.fpHandlers || {};
            (spread.fpHandlers[name] = spread.fpHandlers[name] || []).push(handler);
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
