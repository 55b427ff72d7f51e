// TpcModalJs: the sign-out of AuthenticationLogout. A plain script: load it as
// _content/pE/TpcModalJs.js before the Blazor script.
window.TpcModalJs = {
    // Posts the hidden form#LogoutForm (logout=true) that AuthenticationLogout renders; the server
    // ends the session and sends the browser to the start page. When the panel holding the form has
    // already left the page (it hides itself while a confirmation is open), an equal form to the
    // default endpoint is posted.
    submitLogoutForm: function () {
        var form = document.getElementById('LogoutForm');
        if (!form) {
            form = document.createElement('form');
            form.method = 'post';
            form.action = '/api/logout';
            form.style.display = 'none';
            var input = document.createElement('input');
            input.type = 'hidden';
            input.name = 'logout';
            input.value = 'true';
            form.appendChild(input);
            document.body.appendChild(form);
        }
        form.submit();
    }
};
