// Client script of the web grid designer's page, on top of the grid's own client script (the_ralraNo): it hands the
// grid's selection, active cell and editing to the designer window (window.external, its ClientScriptObject) and
// answers the designer's calls. A range goes over as "spreadId,type,clientRow,clientCol,rowCount,colCount,row,col".
function fpRange(spread, row, col, rowCount, colCount) {
    return [spread.id, "Cell", row, col, rowCount, colCount, row, col].join(",");
}

function fpSelection(spread) {
    var s = spread.fpSelection;
    return s || { row: Number(spread.ActiveRow || 0), col: Number(spread.ActiveCol || 0), rowCount: 1, colCount: 1 };
}

function hookEvents(id) {
    var spread = document.getElementById(id), host = window.external;
    if (!spread) return;
    the_ralraNo.AttachEvent(spread, "SelectionChanged", function () {
        var s = fpSelection(spread);
        host.OnSelectionChanged(id, "Cell", s.row, s.col, s.rowCount, s.colCount, s.row, s.col);
    });
    the_ralraNo.AttachEvent(spread, "ActiveCellChanged", function (e) {
        host.OnActiveCellChanged(id, id, Number(e.row), Number(e.col), Number(e.row), Number(e.col));
    });
    the_ralraNo.AttachEvent(spread, "EditStart", function (e) { host.OnEditStart(id, e, false); });
    the_ralraNo.AttachEvent(spread, "EditStopped", function (e) { host.OnEditStopped(id, e); });
    // The grid takes the room the page gives it beside its place (the designer calls this when its window grows);
    // a grid of a set size (the designer's custom size mode, not a percentage) keeps it.
    var fill = /%$/.test(spread.style.width);
    spread.sizeSpread = function () {
        if (!fill) return;
        var page = document.documentElement;
        spread.style.width = Math.max(0, page.clientWidth - spread.offsetLeft) + "px";
        spread.style.height = Math.max(0, page.clientHeight - spread.offsetTop) + "px";
    };
}

function getSelection(id) {
    var spread = document.getElementById(id), s = fpSelection(spread);
    return fpRange(spread, s.row, s.col, s.rowCount, s.colCount);
}

function getActiveCell(id) {
    var spread = document.getElementById(id);
    return fpRange(spread, Number(spread.ActiveRow || 0), Number(spread.ActiveCol || 0), 1, 1);
}

// A mouse event of the document (name as "onmousedown"), so that an open editor ends as it does on a click.
function fireDocumentEvent(name) {
    var e = document.createEvent("MouseEvents");
    e.initEvent(name.replace(/^on/, ""), true, true);
    document.dispatchEvent(e);
}

// The grid's Print command posts the page back, which the designer then shows in its print preview.
function printPreview(id) {
    document.getElementById(id).Print();
}
