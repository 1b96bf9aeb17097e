// The program's own browser functions, called from the client through IJSRuntime.
function customConfirm(title, text, icon) {
    return Swal.fire({ title: title, text: text, icon: icon, showCancelButton: true })
        .then(result => result.isConfirmed === true);
}

function saveAsFile(filename, bytesBase64) {
    const link = document.createElement('a');
    link.download = filename;
    link.href = 'data:application/octet-stream;base64,' + bytesBase64;
    document.body.appendChild(link);
    link.click();
    document.body.removeChild(link);
}

function openNewTab(url) {
    window.open(url, '_blank');
}

function closeCurrentTab() {
    window.close();
}

// Stand-in for the analytics snippet: records the signed-in email on the page and sends nothing.
function startProfitWell(email) {
    window.profitWellUser = email;
}
