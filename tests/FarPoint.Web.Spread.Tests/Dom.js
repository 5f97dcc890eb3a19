// The few browser objects the grid's client script uses (elements, a document, a form, DOMParser and XMLSerializer for
// the data field's XML), for running the script in the tests' JavaScript engine.
function Element(tag, doc) {
    this.tagName = this.nodeName = tag;
    this.ownerDocument = doc;
    this.attributes = {};
    this.childNodes = [];
    this.listeners = {};
    this.style = {};
    this.parentNode = null;
}
Element.prototype = {
    getAttribute: function (n) { return n in this.attributes ? this.attributes[n] : null; },
    setAttribute: function (n, v) { this.attributes[n] = String(v); if (n == "id") this.id = String(v); },
    removeAttribute: function (n) { delete this.attributes[n]; },
    appendChild: function (c) { return this.insertBefore(c, null); },
    insertBefore: function (c, before) {
        if (c.parentNode) c.parentNode.removeChild(c);
        var at = before ? this.childNodes.indexOf(before) : -1;
        this.childNodes.splice(at < 0 ? this.childNodes.length : at, 0, c);
        c.parentNode = this;
        return c;
    },
    removeChild: function (c) { this.childNodes.splice(this.childNodes.indexOf(c), 1); c.parentNode = null; return c; },
    get firstChild() { return this.childNodes[0] || null; },
    get nextSibling() { var s = this.parentNode ? this.parentNode.childNodes : []; return s[s.indexOf(this) + 1] || null; },
    get textContent() { return this.childNodes.map(function (c) { return c.textContent; }).join(""); },
    set textContent(v) { this.childNodes.forEach(function (c) { c.parentNode = null; }); this.childNodes = []; if (String(v)) this.appendChild(new Text(String(v))); },
    get rows() { return this.childNodes.filter(function (c) { return c.tagName == "TR"; }); },
    get cells() { return this.childNodes.filter(function (c) { return c.tagName == "TD"; }); },
    get cellIndex() { return this.parentNode.cells.indexOf(this); },
    get elements() { var named = {}; this.getElementsByTagName("*").forEach(function (e) { if (e.name) named[e.name] = e; }); return named; },
    getElementsByTagName: function (tag) {
        var found = [];
        this.childNodes.forEach(function (c) {
            if (c instanceof Text) return;
            if (tag == "*" || c.tagName.toLowerCase() == tag.toLowerCase()) found.push(c);
            found = found.concat(c.getElementsByTagName(tag));
        });
        return found;
    },
    querySelector: function (tags) { var all = this.getElementsByTagName("*"); return all.filter(function (e) { return tags.indexOf(e.tagName.toLowerCase()) >= 0; })[0] || null; },
    addEventListener: function (type, f, capture) { type = (capture ? "^" : "") + type; (this.listeners[type] = this.listeners[type] || []).push(f); },
    removeEventListener: function (type, f, capture) { var l = this.listeners[(capture ? "^" : "") + type] || []; if (l.indexOf(f) >= 0) l.splice(l.indexOf(f), 1); },
    // Capturing listeners from the top down, then the others from the target up.
    dispatch: function (type, e) {
        e = e || {};
        e.target = this;
        e.type = type;
        var path = [];
        for (var n = this; n; n = n.parentNode) path.push(n);
        path.slice().reverse().concat(path).forEach(function (n, i) { (n.listeners[(i < path.length ? "^" : "") + type] || []).forEach(function (f) { f(e); }); });
    },
    focus: function () { },
    submit: function () { this.submitted = true; }
};

function Document() { Element.call(this, "#document", this); }
Document.prototype = Object.create(Element.prototype);
Document.prototype.createElement = function (tag) { return new Element(this.xml ? tag : tag.toUpperCase(), this); };
Document.prototype.getElementById = function (id) { return this.getElementsByTagName("*").filter(function (e) { return e.id == id; })[0] || null; };
Object.defineProperty(Document.prototype, "documentElement", { get: function () { return this.childNodes[0]; } });
Object.defineProperty(Document.prototype, "forms", { get: function () { return this.getElementsByTagName("form"); } });

function Text(text) { Element.call(this, "#text"); this.data = text; }
Text.prototype = Object.create(Element.prototype);
Object.defineProperty(Text.prototype, "textContent", { get: function () { return this.data; } });

function DOMParser() { }
DOMParser.prototype.parseFromString = function (xml) {
    var doc = new Document(), at = doc;
    doc.xml = true;
    xml.replace(/<(\/?)(\w+)((?:\s+\w+="[^"]*")*)\s*(\/?)>|([^<]+)/g, function (m, close, tag, attrs, empty, text) {
        if (text) { at.appendChild(new Text(text.replace(/&lt;/g, "<").replace(/&gt;/g, ">").replace(/&amp;/g, "&"))); return; }
        if (close) { at = at.parentNode; return; }
        var e = at.appendChild(doc.createElement(tag));
        attrs.replace(/(\w+)="([^"]*)"/g, function (a, n, v) { e.setAttribute(n, v); });
        if (!empty) at = e;
    });
    return doc;
};

function XMLSerializer() { }
XMLSerializer.prototype.serializeToString = function (node) {
    if (node instanceof Text) return node.data.replace(/&/g, "&amp;").replace(/</g, "&lt;");
    var inner = node.childNodes.map(this.serializeToString, this).join("");
    if (node instanceof Document) return inner;
    var attrs = Object.keys(node.attributes).map(function (n) { return " " + n + "=\"" + node.attributes[n] + "\""; }).join("");
    return "<" + node.tagName + attrs + ">" + inner + "</" + node.tagName + ">";
};

var document = new Document(), window = this;
