// Stand-in client script of the AjaxControlToolkit extenders: the behaviour each extender of the stand-in creates
// ($create(AjaxControlToolkit.<Name>Behavior, {settings}, null, null, target)), in a plain form. Each behaviour takes
// the settings its extender sends (get_/set_<setting>, kept as this._<setting>) and does the extender's job on its
// target element.
Type.registerNamespace("AjaxControlToolkit");
(function (ns) {
    if (ns.CalendarBehavior) return;

    function behavior(name, settings, members) {
        var type = ns[name] = function (element) { type.initializeBase(this, [element]); };
        settings.split(" ").forEach(function (s) {
            type.prototype["get_" + s] = function () { return this["_" + s]; };
            type.prototype["set_" + s] = function (value) { this["_" + s] = value; };
        });
        type.prototype.initialize = function () {
            type.callBaseMethod(this, "initialize");
            this.start(this.get_element());
        };
        type.prototype.hide = function () {
            if (this._popup && this._popup.parentNode) this._popup.parentNode.removeChild(this._popup);
            this._popup = null;
        };
        type.prototype.dispose = function () {
            this.hide();
            type.callBaseMethod(this, "dispose");
        };
        for (var m in members) type.prototype[m] = members[m];
        type.registerClass("AjaxControlToolkit." + name, Sys.UI.Behavior);
    }

    function number(value, otherwise) {
        var n = parseFloat(value);
        return isNaN(n) ? otherwise : n;
    }

    // Sets a text box's value and tells its listeners (the grid's editor among them), as typing would.
    function setText(input, text) {
        input.value = text;
        input.dispatchEvent(new Event("change", { bubbles: true }));
    }

    // The behaviour's pop-up box, filled, then placed under the element (above it for a "Top" position, aligned on
    // its right edge for a "Right" one).
    function popup(owner, element, position, cssClass, fill) {
        owner.hide();
        var box = owner._popup = document.createElement("div");
        box.className = cssClass || "";
        box.style.cssText = "position:absolute;z-index:10000;background:#fff;border:1px solid #888;padding:2px;font:12px sans-serif";
        box.addEventListener("mousedown", function (e) { e.preventDefault(); }, false);
        document.body.appendChild(box);
        fill(box);
        var r = element.getBoundingClientRect();
        box.style.left = (window.pageXOffset + (/Right/.test(position) ? r.right - box.offsetWidth : r.left)) + "px";
        box.style.top = (window.pageYOffset + (/Top/.test(position) ? r.top - box.offsetHeight : r.bottom)) + "px";
        return box;
    }

    function service(path, method, params, done) {
        Sys.Net.WebServiceProxy.invoke(path, method, false, params, done);
    }

    // Calendar: a month of days under the text box; choosing one writes it into the box in the extender's format.
    behavior("CalendarBehavior", "animated cssClass enabledOnClient firstDayOfWeek format onClientDateSelectionChanged " +
        "onClientHidden onClientHiding onClientShowing onClientShown popupPosition popupButtonID selectedDate", {
        start: function (input) {
            var self = this, button = this._popupButtonID ? $get(this._popupButtonID) : null;
            input.addEventListener("focus", function () { self.show(); }, false);
            input.addEventListener("blur", function () { self.hide(); }, false);
            if (button) button.addEventListener("click", function (e) { e.preventDefault(); input.focus(); self.show(); }, false);
        },
        show: function () {
            if (this._enabledOnClient === false) return;
            var input = this.get_element();
            var self = this, date = Date.parseLocale(input.value, this._format || "d") || new Date();
            popup(this, input, this._popupPosition, this._cssClass, function (box) {
                self.month(input, date.getFullYear(), date.getMonth(), box);
            });
        },
        month: function (input, year, month, box) {
            var self = this, dtf = Sys.CultureInfo.CurrentCulture.dateTimeFormat;
            var first = ["Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday"].indexOf(this._firstDayOfWeek);
            if (first < 0) first = dtf.FirstDayOfWeek;
            var html = "<table cellspacing=0 cellpadding=2><tr><td><a href=#>&lt;</a></td><td colspan=5 align=center>" +
                dtf.MonthNames[month] + " " + year + "</td><td align=right><a href=#>&gt;</a></td></tr><tr>";
            for (var d = 0; d < 7; d++) html += "<td>" + dtf.ShortestDayNames[(first + d) % 7] + "</td>";
            var day = new Date(year, month, 1);
            day.setDate(1 - (day.getDay() - first + 7) % 7);
            for (var i = 0; i < 42; i++, day.setDate(day.getDate() + 1)) {
                html += (i % 7 ? "" : "</tr><tr>") + "<td align=right style='cursor:pointer;" +
                    (day.getMonth() != month ? "color:#aaa" : "") + "' data-date='" + day.getTime() + "'>" + day.getDate() + "</td>";
            }
            box.innerHTML = html + "</tr></table>";
            var links = box.getElementsByTagName("a");
            links[0].onclick = function () { self.month(input, month == 0 ? year - 1 : year, (month + 11) % 12, box); return false; };
            links[1].onclick = function () { self.month(input, month == 11 ? year + 1 : year, (month + 1) % 12, box); return false; };
            box.onclick = function (e) {
                var time = e.target.getAttribute("data-date");
                if (!time) return;
                setText(input, new Date(Number(time)).localeFormat(self._format || "d"));
                self.hide();
            };
        }
    });

    // Watermark: the text shown in the empty box, with its CSS class while the box is empty.
    behavior("TextBoxWatermarkBehavior", "watermarkCssClass watermarkText", {
        start: function (input) {
            var self = this, base = input.className;
            input.placeholder = this._watermarkText || "";
            var mark = function () { input.className = input.value || !self._watermarkCssClass ? base : base + " " + self._watermarkCssClass; };
            input.addEventListener("input", mark, false);
            mark();
        }
    });

    // Filtered text: drops the characters the filter type and mode do not let through.
    behavior("FilteredTextBoxBehavior", "filterInterval filterMode filterType invalidChars validChars", {
        start: function (input) {
            var self = this;
            input.addEventListener("input", function () {
                var text = input.value.split("").filter(function (c) { return self.allows(c); }).join("");
                if (text != input.value) input.value = text;
            }, false);
        },
        allows: function (c) {
            if (this._filterMode == "InvalidChars") return (this._invalidChars || "").indexOf(c) < 0;
            var types = String(this._filterType);
            return /Numbers/.test(types) && /[0-9]/.test(c) || /LowercaseLetters/.test(types) && /[a-z]/.test(c) ||
                /UppercaseLetters/.test(types) && /[A-Z]/.test(c) || /Custom/.test(types) && (this._validChars || "").indexOf(c) >= 0;
        }
    });

    // Masked edit: lays what is typed into the mask (9 digit, L letter, $ letter or space, C custom, A letter or
    // custom, N digit or custom, ? any; \ takes the next character literally; x{n} repeats x), adding its literals.
    behavior("MaskedEditBehavior", "acceptAMPM acceptNegative autoComplete autoCompleteValue century clearMaskOnLostFocus " +
        "clipboardEnabled clipboardText cultureAMPMPlaceholder cultureCurrencySymbolPlaceholder cultureDateFormat " +
        "cultureDatePlaceholder cultureDecimalPlaceholder cultureName cultureThousandsPlaceholder cultureTimePlaceholder " +
        "displayMoney filtered inputDirection mask maskType onBlurCssNegative onFocusCssClass onFocusCssNegative " +
        "promptCharacter userDateFormat userTimeFormat errorTooltipCssClass clearTextOnInvalid onInvalidCssClass " +
        "messageValidatorTip errorTooltipEnabled", {
        start: function (input) {
            var self = this, tokens = [], mask = (this._mask || "").replace(/(\\?.)\{(\d+)\}/g, function (m, c, n) {
                return new Array(Number(n) + 1).join(c);
            });
            for (var i = 0; i < mask.length; i++) {
                if (mask[i] == "\\") tokens.push({ literal: mask[++i] });
                else if ("9L$CAN?".indexOf(mask[i]) >= 0) tokens.push({ kind: mask[i] });
                else tokens.push({ literal: mask[i] });
            }
            input.addEventListener("input", function () { input.value = self.apply(tokens, input.value); }, false);
        },
        fits: function (kind, c) {
            var custom = (this._filtered || "").indexOf(c) >= 0;
            return kind == "?" || kind == "9" && /\d/.test(c) || kind == "L" && /[A-Za-z]/.test(c) ||
                kind == "$" && /[A-Za-z ]/.test(c) || kind == "C" && custom || kind == "A" && (/[A-Za-z]/.test(c) || custom) ||
                kind == "N" && (/\d/.test(c) || custom);
        },
        apply: function (tokens, text) {
            var out = "", j = 0;
            for (var t = 0; t < tokens.length && j < text.length; t++) {
                if (tokens[t].literal != null) {
                    out += tokens[t].literal;
                    if (text[j] == tokens[t].literal) j++;
                    continue;
                }
                while (j < text.length && !this.fits(tokens[t].kind, text[j])) j++;
                if (j < text.length) out += text[j++];
            }
            return out;
        }
    });

    // Mutually exclusive check boxes: checking one clears the others of the same key.
    behavior("MutuallyExclusiveCheckBoxBehavior", "key", {
        start: function (box) {
            var group = ns.MutuallyExclusiveCheckBoxBehavior.groups[this._key] = ns.MutuallyExclusiveCheckBoxBehavior.groups[this._key] || [];
            group.push(box);
            box.addEventListener("click", function () {
                if (box.checked) group.forEach(function (other) { if (other != box) other.checked = false; });
            }, false);
        }
    });
    ns.MutuallyExclusiveCheckBoxBehavior.groups = {};

    // Numeric up/down: up and down buttons (the given ones or two of its own) and arrow keys step the value by Step
    // within Minimum and Maximum, walk the RefValues list, or ask the up/down service for the next value.
    behavior("NumericUpDownBehavior", "maximum minimum refValues serviceDownMethod serviceDownPath serviceUpMethod " +
        "serviceUpPath step tag targetButtonDownID targetButtonUpID width", {
        start: function (input) {
            var self = this;
            [["Up", 1, "\u25b2"], ["Down", -1, "\u25bc"]].forEach(function (b) {
                var button = self["_targetButton" + b[0] + "ID"] ? $get(self["_targetButton" + b[0] + "ID"]) : null;
                if (!button) {
                    button = document.createElement("button");
                    button.type = "button";
                    button.textContent = b[2];
                    input.parentNode.insertBefore(button, input.nextSibling);
                }
                button.addEventListener("click", function (e) { e.preventDefault(); self.step(input, b[1]); }, false);
            });
            input.addEventListener("keydown", function (e) {
                if (e.keyCode == 38 || e.keyCode == 40) { e.preventDefault(); self.step(input, e.keyCode == 38 ? 1 : -1); }
            }, false);
        },
        step: function (input, direction) {
            var way = direction > 0 ? "Up" : "Down";
            if (this["_service" + way + "Path"]) {
                service(this["_service" + way + "Path"], this["_service" + way + "Method"], { current: input.value, tag: this._tag },
                    function (value) { setText(input, String(value)); });
            } else if (this._refValues) {
                var list = this._refValues.split(";"), at = list.indexOf(input.value) + direction;
                setText(input, list[Math.min(Math.max(at, 0), list.length - 1)]);
            } else {
                var value = number(input.value, 0) + direction * number(this._step, 1);
                setText(input, String(Math.min(Math.max(value, number(this._minimum, -Infinity)), number(this._maximum, Infinity))));
            }
        }
    });

    // Password strength: a text (or bar) beside the box rating length, digits, mixed case and symbols by the weights.
    behavior("PasswordStrengthBehavior", "barBorderCssClass barIndicatorCssClass calculationWeightings displayPosition " +
        "helpHandleCssClass helpHandlePosition helpStatusLabelID minimumLowerCaseCharacters minimumNumericCharacters " +
        "minimumSymbolCharacters minimumUpperCaseCharacters preferredPasswordLength prefixText " +
        "requiresUpperAndLowerCaseCharacters strengthIndicatorType strengthStyles textCssClass textStrengthDescriptions", {
        start: function (input) {
            var self = this, show = document.createElement("span");
            show.style.marginLeft = "4px";
            input.parentNode.insertBefore(show, input.nextSibling);
            input.addEventListener("input", function () { self.rate(input.value, show); }, false);
        },
        rate: function (text, show) {
            var count = function (re) { return (text.match(re) || []).length; };
            var part = function (have, need) { return Math.min(have / Math.max(number(need, 0), 1), 1); };
            var w = (this._calculationWeightings || "50;15;15;20").split(";").map(Number);
            var cased = count(/[a-z]/g) && count(/[A-Z]/g) ? Math.min(part(count(/[a-z]/g), this._minimumLowerCaseCharacters),
                part(count(/[A-Z]/g), this._minimumUpperCaseCharacters)) : this._requiresUpperAndLowerCaseCharacters ? 0 : 0.5;
            var score = w[0] * part(text.length, this._preferredPasswordLength || 10) + w[1] * part(count(/\d/g), this._minimumNumericCharacters) +
                w[2] * cased + w[3] * part(count(/[^A-Za-z0-9]/g), this._minimumSymbolCharacters);
            var names = (this._textStrengthDescriptions || "Very Poor;Weak;Average;Strong;Excellent").split(";");
            var target = this._helpStatusLabelID ? $get(this._helpStatusLabelID) || show : show;
            if (this._strengthIndicatorType == "BarIndicator") {
                target.className = this._barBorderCssClass || "";
                target.innerHTML = "<span style='display:inline-block;height:8px;background:#4a4;width:" + Math.round(score) +
                    "px' class='" + (this._barIndicatorCssClass || "") + "'></span>";
            } else {
                target.className = this._textCssClass || "";
                target.textContent = text ? (this._prefixText || "Strength: ") + names[Math.min(Math.floor(score / 100 * names.length), names.length - 1)] : "";
            }
        }
    });

    // Slider: a range control in place of the text box (which keeps the value, as does the bound control).
    behavior("SliderBehavior", "decimals enableHandleAnimation handleCssClass handleImageUrl maximum minimum orientation " +
        "railCssClass raiseChangeOnlyOnMouseUp steps tooltipText boundControlID", {
        start: function (input) {
            var self = this, range = document.createElement("input"), min = number(this._minimum, 0), max = number(this._maximum, 100);
            range.type = "range";
            range.min = min;
            range.max = max;
            range.step = number(this._steps, 0) > 1 ? (max - min) / (this._steps - 1) : Math.pow(10, -number(this._decimals, 0));
            range.value = number(input.value, min);
            range.className = this._railCssClass || "";
            if (this._orientation == "Vertical") range.style.writingMode = "vertical-lr";
            input.style.display = "none";
            input.parentNode.insertBefore(range, input.nextSibling);
            range.addEventListener(this._raiseChangeOnlyOnMouseUp ? "change" : "input", function () {
                var text = Number(range.value).toFixed(number(self._decimals, 0)), bound = self._boundControlID && $get(self._boundControlID);
                setText(input, text);
                if (bound) bound["value" in bound ? "value" : "textContent"] = text;
                range.title = (self._tooltipText || "{0}").replace("{0}", text);
            }, false);
        }
    });

    // Auto-complete: after the interval, the service's completions for what is typed, in a list under the box.
    behavior("AutoCompleteBehavior", "completionInterval completionListCssClass completionListHighlightedItemCssClass " +
        "completionListItemCssClass completionSetCount contextKey delimiterCharacters enableCaching firstRowSelected " +
        "minimumPrefixLength onClientHidden onClientHiding onClientItemOut onClientItemOver onClientItemSelected onClientPopulated " +
        "onClientPopulating onClientShowing onClientShown serviceMethod servicePath useContextKey onShow onHide", {
        start: function (input) {
            var self = this, timer;
            input.setAttribute("autocomplete", "off");
            input.addEventListener("input", function () {
                clearTimeout(timer);
                timer = setTimeout(function () { self.complete(input); }, number(self._completionInterval, 1000));
            }, false);
            input.addEventListener("blur", function () { self.hide(); }, false);
        },
        complete: function (input) {
            var self = this, delimiters = this._delimiterCharacters || "", at = -1;
            for (var i = 0; i < delimiters.length; i++) at = Math.max(at, input.value.lastIndexOf(delimiters[i]));
            var prefix = input.value.substring(at + 1);
            this.hide();
            if (prefix.length < number(this._minimumPrefixLength, 3) || !this._servicePath) return;
            var params = { prefixText: prefix, count: number(this._completionSetCount, 10) };
            if (this._useContextKey) params.contextKey = this._contextKey;
            service(this._servicePath, this._serviceMethod, params, function (items) {
                if (!items || !items.length) return;
                popup(self, input, "BottomLeft", self._completionListCssClass, function (box) {
                    items.forEach(function (item) {
                        var row = document.createElement("div");
                        row.className = self._completionListItemCssClass || "";
                        row.style.cursor = "pointer";
                        row.textContent = item;
                        row.onclick = function () { setText(input, input.value.substring(0, at + 1) + item); self.hide(); };
                        box.appendChild(row);
                    });
                });
            });
        }
    });

    // Slide show: the service's slides in the target image, with previous, next and play buttons and labels.
    behavior("SlideShowBehavior", "autoPlay contextKey imageDescriptionLabelID imageTitleLabelID loop nextButtonID playButtonID " +
        "playButtonText playInterval previousButtonID slideShowServiceMethod slideShowServicePath stopButtonText useContextKey", {
        start: function (image) {
            var self = this, on = function (id, act) {
                var b = id ? $get(id) : null;
                if (b) b.addEventListener("click", function (e) { e.preventDefault(); act(b); }, false);
            };
            this._slides = [];
            this._at = 0;
            on(this._previousButtonID, function () { self.show(self._at - 1); });
            on(this._nextButtonID, function () { self.show(self._at + 1); });
            on(this._playButtonID, function (b) { self.play(b, !self._timer); });
            var params = this._useContextKey ? { contextKey: this._contextKey } : {};
            service(this._slideShowServicePath, this._slideShowServiceMethod, params, function (slides) {
                self._slides = slides || [];
                self.show(0);
                if (self._autoPlay) self.play($get(self._playButtonID), true);
            });
        },
        show: function (at) {
            var count = this._slides.length;
            if (!count || !this._loop && (at < 0 || at >= count)) return false;
            var slide = this._slides[this._at = (at + count) % count], title = $get(this._imageTitleLabelID), text = $get(this._imageDescriptionLabelID);
            this.get_element().src = slide.ImagePath;
            if (title) title.textContent = slide.Name || "";
            if (text) text.textContent = slide.Description || "";
            return true;
        },
        play: function (button, on) {
            var self = this;
            clearInterval(this._timer);
            this._timer = on ? setInterval(function () { if (!self.show(self._at + 1)) self.play(button, false); }, number(this._playInterval, 3000)) : null;
            if (button) button.value = button.textContent = on ? this._stopButtonText || "Stop" : this._playButtonText || "Play";
        }
    });
})(AjaxControlToolkit);

if (typeof Sys !== "undefined" && Sys.Application) Sys.Application.notifyScriptLoaded();
