// The pages' one shared script. A form with data-action posts its fields (or its files) to that
// action and shows the answer in the element named by data-result: the rows under the JSON key
// named by data-rows as a table (with an edit link from data-link, "{FIELD}" filled from the row),
// else the answer itself. welnomex.post(url, data, asJson) is there for pages that post a list.
// Each post sends the page's anti-forgery token in a header.
var welnomex = (function () {
    function post(url, data, asJson) {
        var token = document.querySelector("input[name=__RequestVerificationToken]").value;
        var options = { method: "POST", credentials: "same-origin", headers: { "RequestVerificationToken": token } };
        if (asJson) {
            options.headers["Content-Type"] = "application/json";
            options.body = JSON.stringify(data);
        } else {
            options.body = data;
        }
        return fetch(url, options).then(function (r) {
            return r.text().then(function (t) {
                try { return JSON.parse(t); } catch (e) { return t; }
            });
        });
    }

    function text(v) {
        if (v === null || v === undefined) return "";
        var m = /^\/Date\((-?\d+)\)\/$/.exec(v);
        return m ? new Date(+m[1]).toISOString().substring(0, 10) : String(v);
    }

    // The average of a morning and an evening reading; with one reading, that reading; with none, null.
    function avg(a, b) { return a === null || b === null ? (a === null ? b : a) : Math.round((a + b) / 2); }

    function table(rows, link) {
        var t = document.createElement("table");
        if (!rows.length) { t.textContent = "No rows."; return t; }
        var cols = Object.keys(rows[0]).filter(function (c) { return typeof rows[0][c] !== "object" || rows[0][c] === null; });
        var head = t.insertRow();
        if (link) head.appendChild(document.createElement("th"));
        cols.forEach(function (c) { var th = document.createElement("th"); th.textContent = c; head.appendChild(th); });
        rows.forEach(function (row) {
            var tr = t.insertRow();
            if (link) {
                var a = document.createElement("a");
                a.href = link.replace(/\{(\w+)\}/g, function (s, f) { return encodeURIComponent(text(row[f])); });
                a.textContent = "Edit";
                tr.insertCell().appendChild(a);
            }
            cols.forEach(function (c) { tr.insertCell().textContent = text(row[c]); });
        });
        return t;
    }

    function show(form, answer) {
        var target = document.querySelector(form.getAttribute("data-result") || "#result");
        var key = form.getAttribute("data-rows");
        target.innerHTML = "";
        var rows = key ? (key === "." ? answer : answer && answer[key]) : null;
        if (Array.isArray(rows)) {
            target.appendChild(table(rows, form.getAttribute("data-link")));
        } else {
            target.textContent = typeof answer === "string" ? answer : JSON.stringify(answer);
        }
    }

    document.addEventListener("submit", function (e) {
        var form = e.target;
        if (!form.hasAttribute("data-action")) return;
        e.preventDefault();
        var data = form.querySelector("input[type=file]") ? new FormData(form) : new URLSearchParams(new FormData(form));
        post(form.getAttribute("data-action"), data).then(function (answer) { show(form, answer); });
    });

    return { post: post, table: table, text: text, avg: avg };
})();
