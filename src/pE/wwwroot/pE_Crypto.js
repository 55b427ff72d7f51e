// pE_Crypto: the browser's AES for pE (ServerShared.SecurityServer), which .NET in WebAssembly
// lacks. A plain script: load it as _content/pE/pE_Crypto.js before the Blazor script.
window.pE_Crypto = {
    // AES-256-CBC with PKCS#7 padding (Web Crypto); key, IV, data and result as Base64.
    aesCbc: async function (encrypt, keyBase64, ivBase64, dataBase64) {
        var bytes = function (base64) { return Uint8Array.from(atob(base64), function (c) { return c.charCodeAt(0); }); };
        var key = await crypto.subtle.importKey('raw', bytes(keyBase64), { name: 'AES-CBC' }, false, [encrypt ? 'encrypt' : 'decrypt']);
        var algorithm = { name: 'AES-CBC', iv: bytes(ivBase64) };
        var data = bytes(dataBase64);
        var result = new Uint8Array(encrypt ? await crypto.subtle.encrypt(algorithm, key, data) : await crypto.subtle.decrypt(algorithm, key, data));
        var text = '';
        for (var i = 0; i < result.length; i++) { text += String.fromCharCode(result[i]); }
        return btoa(text);
    }
};
