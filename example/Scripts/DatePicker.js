// The date picker that PeriodPicker's date boxes open: a small month calendar. MDefWeek and
// MDefMonth, the localized day and month names, are written into the page by PeriodPicker.
var MDateSelector = null;

function MShowDateSelector(input, event, language, imagePath, showTime) {
    var picked = /^(\d{4})-(\d{2})-(\d{2})/.exec(input.value);
    var shown = picked ? new Date(+picked[1], picked[2] - 1, 1) : new Date();
    if (!MDateSelector) {
        MDateSelector = document.createElement('div');
        MDateSelector.className = 'MDateSelector';
        document.body.appendChild(MDateSelector);
    }
    MDateSelector.style.left = (event.pageX || 0) + 'px';
    MDateSelector.style.top = (event.pageY || 0) + 'px';
    MDateSelector.style.display = '';
    MDrawMonth(input, new Date(shown.getFullYear(), shown.getMonth(), 1));
}

function MPad(n) {
    return (n < 10 ? '0' : '') + n;
}

function MDrawMonth(input, first) {
    var html = '<table><tr><td class="MNav" data-move="-1">&lsaquo;</td><td colspan="5">' +
        MDefMonth[first.getMonth()] + ' ' + first.getFullYear() + '</td><td class="MNav" data-move="1">&rsaquo;</td></tr><tr>';
    for (var d = 0; d < 7; d++) {
        html += '<th>' + MDefWeek[d] + '</th>';
    }
    html += '</tr><tr>';
    for (var blank = 0; blank < first.getDay(); blank++) {
        html += '<td></td>';
    }
    var days = new Date(first.getFullYear(), first.getMonth() + 1, 0).getDate();
    for (var day = 1; day <= days; day++) {
        if ((first.getDay() + day - 1) % 7 == 0 && day > 1) {
            html += '</tr><tr>';
        }
        html += '<td class="MDay" data-day="' + day + '">' + day + '</td>';
    }
    MDateSelector.innerHTML = html + '</tr></table>';
    MDateSelector.onclick = function (e) {
        var cell = e.target;
        if (cell.getAttribute('data-move')) {
            MDrawMonth(input, new Date(first.getFullYear(), first.getMonth() + +cell.getAttribute('data-move'), 1));
        } else if (cell.getAttribute('data-day')) {
            input.value = first.getFullYear() + '-' + MPad(first.getMonth() + 1) + '-' + MPad(+cell.getAttribute('data-day'));
            MDateSelector.style.display = 'none';
        }
    };
}
