// The menu bar's client functions, called from the HTML that Components/MenuBar.ascx.cs writes.
// all_menus and all_highlights (arrays of element ids) come from MenuBar.GetMenuScript().
var menuLink = "";        // id of the highlighted menu item
var subMenu = "";         // id of the open submenu
var menuClicked = false;  // a click inside the menu bar, which must not close the menus

function ns() { return navigator.userAgent.indexOf("MSIE") < 0 ? "NS" : ""; }
function el(id) { return id ? document.getElementById(id) : null; }
function setVisible(id, on) { var e = el(id); if (e) e.style.visibility = on ? "visible" : "hidden"; }
function hideAll() { if (window.all_menus) for (var i = 0; i < all_menus.length; i++) setVisible(all_menus[i], false); hideSub(subMenu); }

function clickMenu(flag) { menuClicked = (flag == 'true'); }

// Opens menuId under the menu bar entry linkId.
function showByLink(menuId, linkId, cls) {
    var link = el(linkId), menu = el(menuId);
    hideAll();
    if (!link || !menu) return;
    var r = link.getBoundingClientRect();
    menu.style.left = (r.left + window.pageXOffset) + "px";
    menu.style.top = (r.bottom + window.pageYOffset) + "px";
    setVisible(menuId, true);
}

// Opens the submenu menuId beside the menu row rowId.
function showByMenu(menuId, rowId) {
    var row = el(rowId), menu = el(menuId);
    if (!row || !menu) return;
    var r = row.getBoundingClientRect();
    menu.style.left = (r.right + window.pageXOffset) + "px";
    menu.style.top = (r.top + window.pageYOffset) + "px";
    subMenu = menuId;
    setVisible(menuId, true);
}

function show(id) { setVisible(id, true); }
function showSub(id) { setVisible(id, true); }
function hideSub(id) { setVisible(id, false); }

// A menu bar entry toggles between its Off and On classes.
function menuHighlight(id, cls) {
    var e = el(id);
    if (e) e.className = e.className.indexOf("menuBarOn") == 0 ? "menuBarOff" + ns() : "menuBarOn" + ns();
}

// target is an element id, or the name of an array of ids such as 'all_highlights'.
function switchOff(target, cls) {
    var ids = window[target] instanceof Array ? window[target] : [target];
    for (var i = 0; i < ids.length; i++) {
        var e = el(ids[i]);
        if (e && e.className.indexOf("Dis") < 0) e.className = (cls == "menuBar" ? "menuBarOff" : cls + "Off") + ns();
    }
}

function switchOn(id, cls) {
    var e = el(id);
    if (e) e.className = cls + "On" + ns();
    menuLink = id;
}

document.onclick = function () { if (!menuClicked) hideAll(); menuClicked = false; };
