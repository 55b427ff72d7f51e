/*
 * Shows the Settings help text in one of twelve languages by rendering a single Help component
 * with two values, the text and its language code. OnParametersSetAsync fills both. After a short
 * delay it resolves Language when it is blank: first from the app state selection, then from
 * platform storage, then the "EN" default. It then picks Body with a switch on that code.
 * BuildRenderTree only reads those two fields, so the Help component gets whatever they hold when
 * a render happens. The injected services are used only inside OnParametersSetAsync, and Body and
 * Language are the only state the two methods share.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http.Json;
using System.Threading.Tasks;
using nortetix.UI.Services;
using pE.Pages;
using pE.Services.AppState;
using pE.Services.GlobalState;
using pE.Services.Platform;
using pE.Services.SqlClient;
using pE.Utility;

namespace mireRa.Shared.Pages.Help;

/// <summary>
/// A help page built in code rather than markup. It picks the settings help text by language code
/// and hands it, with the code, to the pE.Pages.Help component for display.
/// </summary>
public class HelpSettings : ComponentBase
{
    /// <summary>
    /// Read at most once per pass, through GetAsync, and only when no app state selection exists.
    /// The returned object is checked for null, and its out_err and out_value_str fields then
    /// choose between three outcomes: use the stored code, show an error and fall back to "EN", or
    /// fall back silently. It is not touched at all once Language holds a non-blank value.
    /// </summary>
    [Inject] protected IPlatformBase _platform { get; set; }

    /// <summary>
    /// Used only for the local storage key names.
    /// </summary>
    [Inject] private IGlobalStateBase _globalState { get; set; }

    /// <summary>
    /// Supplies three things to the lookup. HasSelectedLanguage decides whether SelectedLanguage is
    /// read at all, and T translates the dialog title and the default error text. A selection here
    /// wins over anything in platform storage, so the stored value is consulted only when the flag
    /// is false.
    /// </summary>
    [Inject] private IAppStateBase _appState { get; set; }

    /// <summary>
    /// Used only to report an error from reading the stored language.
    /// </summary>
    [Inject] private IMessageBoxService _messageBoxService { get; set; }



    /// <summary>
    /// Resolved only while empty or whitespace. Once a code is set, later parameter passes skip the
    /// whole lookup and only pick the text again. Any value, including one outside the twelve codes
    /// below, is kept as-is.
    /// </summary>
    public string Language { get; set; }

    /// <summary>
    /// Starts as an empty string so the render that happens before the lookup finishes passes an
    /// empty document instead of null. It also keeps its previous text when the switch below
    /// matches no case.
    /// </summary>
    string Body = string.Empty;

    /// <summary>
    /// The sequence numbers 0, 1 and 2 must stay literal constants, unique within this method.
    /// Blazor diffs render trees by them, so computed or reused numbers break the update of the
    /// Help component.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Fully qualified because this class sits in the namespace mireRa.Shared.Pages.Help, where
        // a bare "Help" binds to that namespace rather than to the pE.Pages.Help component, even
        // with the using for pE.Pages.
        builder.OpenComponent<pE.Pages.Help>(0);
        // The names "DocumentBody" and "Language" are plain strings, so renaming a parameter on
        // pE.Pages.Help is not caught at compile time. Blazor fails at render time when a passed
        // name matches no parameter on the target.
        builder.AddComponentParameter(1, "DocumentBody", Body);
        // On the render that happens during the delay, Language may still be null or blank, so
        // Help can receive a null or blank language alongside the empty Body. Only the render
        // after the lookup carries the resolved code. The value sent is the same string the switch
        // compared, whether or not a case matched it.
        builder.AddComponentParameter(2, "Language", Language);
        // Closes the frame opened with sequence 0. The component gets no child content, only the
        // two parameters added between the open and close calls, so anything else Help needs must
        // come from its own defaults.
        builder.CloseComponent();
    }

    /// <summary>
    /// OnParametersSetAsync
    /// </summary>
    /// <returns></returns>
    protected override async Task OnParametersSetAsync()
    {
        // The awaited delay makes this method return an incomplete task, so Blazor renders once
        // with the current Body before the language lookup runs. On the first pass that Body is
        // empty. The delay adds at least 30 ms every time parameters are set.
        await Task.Delay(30);

        // Precedence is the app state's selected language, then the stored value, then "EN".
        // Whitespace counts as empty, so "  " triggers the lookup just like null.
        if (string.IsNullOrWhiteSpace(Language))
        {
            // The flag is checked before SelectedLanguage is read. Only the stored value and the
            // default are used when no selection has been made.
            bool hasLanguage = _appState.HasSelectedLanguage();
            // If the flag is true but SelectedLanguage is null or blank, Language stays blank, no
            // case matches and Body keeps its previous text. Because Language is still blank, the
            // next parameter pass runs the whole lookup again instead of falling back to "EN"; the
            // default is reached only through the storage branch.
            if (hasLanguage == true)
            {
                // Taken without trimming or case change. "de" or "de-DE" would match no case in
                // the switch, so Body stays empty on the first pass.
                Language = _appState.SelectedLanguage;
            }
            else
            {
                // Only the language key name is taken from this object. For example, a language
                // entry of "lang_" and an application name of "App" give the key "lang_App". The
                // same entry under another application name is a different key, so each
                // application reads its own stored language.
                var localStorage = _globalState.LocalStorage;
                // The stored language is read under the language entry from LocalStorage joined
                // with Appl.ApplicationName. A null result, an error text or an empty value all
                // fall through to the else branch.
                var value = await _platform.GetAsync(localStorage.language + Appl.ApplicationName);
                // All three checks are needed before the value is used: a result exists, it
                // carries no error, and its value is non-empty. An empty value with no error is
                // treated as "nothing stored" and falls back silently.
                if (value != null && string.IsNullOrEmpty(value.out_err) && !string.IsNullOrEmpty(value.out_value_str))
                {
                    // Used as stored, with the same exact-match rule as the app state value. The
                    // switch compares case-sensitively against upper-case codes.
                    Language = value.out_value_str;
                }
                else
                {
                    // Only a non-empty error text produces a dialog. A null result or an empty
                    // stored value goes straight to the default without telling the user.
                    if (value != null && !string.IsNullOrEmpty(value.out_err))
                    {
                        // The title falls back to "Error" when T returns null. In the message, a
                        // null from T concatenates as an empty string. For example, error text
                        // "timeout" then yields " timeout".
                        await _messageBoxService.ShowOkAsync(_appState?.T("Error") ?? "Error", _appState?.T(Appl.DefaultErrorText) + " " + value.out_err, nortetix.UI.DialogPurpose.Error, "Ok");
                    }
                    // Also applied after an error, so the page always ends up with a code that the
                    // switch below matches.
                    Language = "EN";
                }
            }                    
        }
       
        // Case-sensitive exact match on the twelve codes below. Any other value matches nothing
        // and leaves Body unchanged, while Language is still passed to the Help component as it
        // is.
        switch (Language)
        {
            // This label must stay identical to the fallback string assigned in the else branch
            // above. If either one changes alone, the default path sets a code that matches
            // nothing, and the page shows an empty body on its first load.
            case "EN":


                // Each text is a verbatim interpolated string. Line breaks and leading spaces are
                // kept, and the text begins with a newline. A literal brace in the text must be
                // doubled, or it is read as an interpolation hole.
                Body = $@"
1. Settings:
- Under Settings, four central parameters of the app can be managed: Debug ID, Storage Allocation, Local 2FA PIN, and the number of loaded (locally displayed) datasets from the server.

2. Debug ID:
- The Debug ID allows the clear assignment of a contact person's Cloud data.
- This parameter is relevant if a user contacts support for support reasons (error message, data query, assistance).
- It is recommended to leave this field empty unless direct data support from the technical team is required.
- The stored Debug ID must be unique to ensure correct saving.

3. Storage Allocation (Data Storage Location):
- With this parameter, the user can define the storage location of their data.
- The default setting is <b>'Cloud and Local'</b>, where data is stored both on the Cloud server and locally on the device (provided an internet connection exists).
- When selecting <b>'Local Only'</b>, the data is exclusively saved locally on the user's device.
- The option <b>'Cloud Only'</b> stores the data exclusively on the Cloud.

4. Local 2FA PIN:
- This PIN serves to protect the local database if Two-Factor Authentication (2FA) is activated but no internet connection is available.
- If the internet is disconnected to bypass 2FA, a PIN entry window appears, and the app only starts upon correct PIN entry.
- This ensures local data protection and serves as an additional security measure, as other apps often completely block local use in such cases.

5. Number of Loaded Datasets:
- This value determines the maximum number of datasets that are loaded from the server into the app and thus displayed locally.
- Reducing this number can improve app performance, as the local loading process is faster.
- The search function (Filter) is independent of this: it is always executed across all Cloud data (or the local DB) and delivers all found datasets, regardless of the set number of loaded data.

6. Saving Settings:
- Entered or changed parameters must be saved.
- <b>Attention:</b> If the storage location (Storage Allocation) is changed, the user will be automatically logged out for technical reasons.
- This is necessary so that cookies are set correctly and the app maintains a defined status.
- To avoid automatic logging out, the saving process must be canceled.

Note
A detailed description of the application can be found in our linked user manual
https://vendor.example/_doc/mirera/mireRaUserGuide_{Language}.pdf
";
                // C# does not let control fall from one non-empty case into the next, so each case
                // must end with break or another jump. Nothing follows the switch, so leaving it
                // also ends the method.
                break;

            // Every case carries the same six numbered sections and the closing note with the
            // manual link, in the same order. A change to one language needs the same change in
            // the other eleven.
            case "DE":

                // Inside this case Language equals "DE", so the {Language} hole in the last line
                // of the text makes the manual file name end with DE before the extension. Every
                // case works the same way and links the manual for its own code.
                Body = $@"
1. Einstellungen:
- Unter Einstellungen können vier zentrale Parameter der App verwaltet werden: Debug-ID, Speicherzuweisung, Lokaler 2FA-PIN und die Anzahl der geladenen (lokal angezeigten) Datensätze vom Server.

2. Debug-ID:
- Die Debug-ID ermöglicht die eindeutige Zuordnung der Cloud-Daten einer Kontaktperson.
- Dieser Parameter ist relevant, wenn ein Benutzer den Support aus Supportgründen kontaktiert (Fehlermeldung, Datenabfrage, Unterstützung).
- Es wird empfohlen, dieses Feld leer zu lassen, es sei denn, direkte Datenunterstützung vom technischen Team ist erforderlich.
- Die gespeicherte Debug-ID muss eindeutig sein, um eine korrekte Speicherung zu gewährleisten.

3. Speicherzuweisung (Datenspeicherort):
- Mit diesem Parameter kann der Benutzer den Speicherort seiner Daten festlegen.
- Die Standardeinstellung ist <b>'Cloud und Lokal'</b>, wobei Daten sowohl auf dem Cloud-Server als auch lokal auf dem Gerät gespeichert werden (vorausgesetzt eine Internetverbindung besteht).
- Bei Auswahl von <b>'Nur Lokal'</b> werden die Daten ausschließlich lokal auf dem Gerät des Benutzers gespeichert.
- Die Option <b>'Nur Cloud'</b> speichert die Daten ausschließlich in der Cloud.

4. Lokaler 2FA-PIN:
- Dieser PIN dient dem Schutz der lokalen Datenbank, wenn die Zwei-Faktor-Authentifizierung (2FA) aktiviert ist, aber keine Internetverbindung verfügbar ist.
- Bei Unterbrechung der Internetverbindung zum Umgehen der 2FA erscheint ein PIN-Eingabefenster, und die App startet erst nach korrekter PIN-Eingabe.
- Dies gewährleistet den lokalen Datenschutz und dient als zusätzliche Sicherheitsmaßnahme, da andere Apps in solchen Fällen den lokalen Zugriff oft komplett blockieren.

5. Anzahl der geladenen Datensätze:
- Dieser Wert bestimmt die maximale Anzahl der Datensätze, die vom Server in die App geladen und somit lokal angezeigt werden.
- Eine Reduzierung dieser Zahl kann die App-Performance verbessern, da der lokale Ladeprozess schneller ist.
- Die Suchfunktion (Filter) ist hiervon unabhängig: sie wird immer über alle Cloud-Daten (oder die lokale DB) ausgeführt und liefert alle gefundenen Datensätze, unabhängig von der eingestellten Anzahl geladener Daten.

6. Speichern der Einstellungen:
- Eingegebene oder geänderte Parameter müssen gespeichert werden.
- <b>Achtung:</b> Bei Änderung des Speicherorts (Speicherzuweisung) wird der Benutzer aus technischen Gründen automatisch abgemeldet.
- Dies ist notwendig, damit Cookies korrekt gesetzt werden und die App einen definierten Status behält.
- Um eine automatische Abmeldung zu vermeiden, muss der Speichervorgang abgebrochen werden.

Hinweis
Eine detaillierte Beschreibung der Anwendung finden Sie in unserem verlinkten Benutzerhandbuch
https://vendor.example/_doc/mirera/mireRaUserGuide_{Language}.pdf
";
                // The error dialog branch above is awaited. When a storage error occurs, this
                // switch, and the render that follows the method, happen only after ShowOkAsync's
                // task completes.
                break;

            // Case labels are compared with ordinal string equality. "fr" or "Fr" does not reach
            // this case, and "FR " with a trailing space does not either.
            case "FR":

                // Apostrophes, as in l'application, need no escaping in a verbatim string; only a
                // double quote would have to be written twice. The space before each colon is part
                // of the text exactly as written.
                Body = $@"
1. Paramètres :
- Sous Paramètres, quatre paramètres centraux de l'application peuvent être gérés : ID de débogage, Allocation de stockage, PIN 2FA local et le nombre de jeux de données chargés (affichés localement) depuis le serveur.

2. ID de débogage :
- L'ID de débogage permet l'attribution claire des données cloud d'une personne de contact.
- Ce paramètre est pertinent si un utilisateur contacte le support pour des raisons de support (message d'erreur, requête de données, assistance).
- Il est recommandé de laisser ce champ vide sauf si un support de données direct de l'équipe technique est requis.
- L'ID de débogage stocké doit être unique pour garantir une sauvegarde correcte.

3. Allocation de stockage (Emplacement de stockage des données) :
- Avec ce paramètre, l'utilisateur peut définir l'emplacement de stockage de ses données.
- Le réglage par défaut est <b>'Cloud et Local'</b>, où les données sont stockées à la fois sur le serveur cloud et localement sur l'appareil (à condition qu'une connexion internet existe).
- En sélectionnant <b>'Local uniquement'</b>, les données sont enregistrées exclusivement localement sur l'appareil de l'utilisateur.
- L'option <b>'Cloud uniquement'</b> stocke les données exclusivement dans le cloud.

4. PIN 2FA local :
- Ce PIN sert à protéger la base de données locale si l'authentification à deux facteurs (2FA) est activée mais qu'aucune connexion internet n'est disponible.
- En cas de déconnexion internet pour contourner la 2FA, une fenêtre de saisie du PIN apparaît et l'application ne démarre qu'après saisie correcte du PIN.
- Cela garantit la protection des données locales et sert de mesure de sécurité supplémentaire, car d'autres applications bloquent souvent complètement l'utilisation locale dans de tels cas.

5. Nombre de jeux de données chargés :
- Cette valeur détermine le nombre maximum de jeux de données chargés du serveur dans l'application et donc affichés localement.
- Réduire ce nombre peut améliorer les performances de l'application, car le processus de chargement local est plus rapide.
- La fonction de recherche (Filtre) en est indépendante : elle s'exécute toujours sur toutes les données cloud (ou la BD locale) et fournit tous les jeux de données trouvés, indépendamment du nombre de données chargées défini.

6. Enregistrement des paramètres :
- Les paramètres saisis ou modifiés doivent être enregistrés.
- <b>Attention :</b> En cas de modification de l'emplacement de stockage (Allocation de stockage), l'utilisateur sera automatiquement déconnecté pour des raisons techniques.
- Cela est nécessaire pour que les cookies soient définis correctement et que l'application conserve un état défini.
- Pour éviter une déconnexion automatique, le processus d'enregistrement doit être annulé.

Note
Une description détaillée de l'application se trouve dans notre manuel utilisateur lié
https://vendor.example/_doc/mirera/mireRaUserGuide_{Language}.pdf
";
                // Body is replaced as a whole and never appended to. A later pass that matches a
                // different code leaves no trace of this text.
                break;

            // Reached only when Language is exactly "IT", whether it came from the app state
            // selection or from the stored value. The "EN" default never lands here.
            case "IT":

                // The closing quote sits on its own line, so the string also ends with a newline
                // after the manual line. Together with the leading newline, the text has one line
                // break before the first section and one after the link.
                Body = $@"
1. Impostazioni:
- Sotto Impostazioni è possibile gestire quattro parametri centrali dell'app: ID di debug, Allocazione storage, PIN 2FA locale e il numero di dataset caricati (visualizzati localmente) dal server.

2. ID di debug:
- L'ID di debug consente l'assegnazione chiara dei dati cloud di una persona di contatto.
- Questo parametro è rilevante se un utente contatta il supporto per motivi di assistenza (messaggio di errore, richiesta dati, aiuto).
- Si consiglia di lasciare questo campo vuoto a meno che non sia necessario un supporto dati diretto dal team tecnico.
- L'ID di debug memorizzato deve essere unico per garantire un salvataggio corretto.

3. Allocazione storage (Posizione di archiviazione dati):
- Con questo parametro l'utente può definire la posizione di archiviazione dei propri dati.
- L'impostazione predefinita è <b>'Cloud e Locale'</b>, dove i dati vengono memorizzati sia sul server cloud che localmente sul dispositivo (a condizione che esista una connessione internet).
- Selezionando <b>'Solo Locale'</b>, i dati vengono salvati esclusivamente localmente sul dispositivo dell'utente.
- L'opzione <b>'Solo Cloud'</b> memorizza i dati esclusivamente nel cloud.

4. PIN 2FA locale:
- Questo PIN serve a proteggere il database locale se l'autenticazione a due fattori (2FA) è attivata ma non è disponibile una connessione internet.
- In caso di disconnessione internet per bypassare la 2FA, appare una finestra di inserimento PIN e l'app si avvia solo dopo l'inserimento corretto del PIN.
- Questo garantisce la protezione dei dati locali e funge da misura di sicurezza aggiuntiva, poiché altre app spesso bloccano completamente l'uso locale in tali casi.

5. Numero di dataset caricati:
- Questo valore determina il numero massimo di dataset caricati dal server nell'app e quindi visualizzati localmente.
- Ridurre questo numero può migliorare le prestazioni dell'app, poiché il processo di caricamento locale è più veloce.
- La funzione di ricerca (Filtro) è indipendente da questo: viene sempre eseguita su tutti i dati cloud (o sul DB locale) e fornisce tutti i dataset trovati, indipendentemente dal numero di dati caricati impostato.

6. Salvataggio delle impostazioni:
- I parametri inseriti o modificati devono essere salvati.
- <b>Attenzione:</b> In caso di modifica della posizione di archiviazione (Allocazione storage), l'utente verrà disconnesso automaticamente per motivi tecnici.
- Questo è necessario affinché i cookie vengano impostati correttamente e l'app mantenga uno stato definito.
- Per evitare il logout automatico, il processo di salvataggio deve essere annullato.

Nota
Una descrizione dettagliata dell'applicazione si trova nel nostro manuale utente collegato
https://vendor.example/_doc/mirera/mireRaUserGuide_{Language}.pdf
";
                // These strings are rebuilt on every parameter pass, because the switch runs even
                // when Language was already resolved and has not changed. The result is the same
                // text each time for the same code.
                break;

            // The Arabic text mixes right-to-left script with Latin terms such as PIN and 2FA.
            // Keep the <b> tags and the quotes around option names intact when editing it.
            case "AR":

                // The characters are stored in logical order, whatever an editor shows on screen.
                // The {Language} hole near the end still interpolates normally even though the
                // surrounding lines display right to left.
                Body = $@"
1. الإعدادات:
- تحت الإعدادات، يمكن إدارة أربعة معلمات مركزية للتطبيق: معرف التصحيح، تخصيص التخزين، PIN 2FA المحلي، وعدد مجموعات البيانات المحملة (المعروضة محليًا) من الخادم.

2. معرف التصحيح:
- يتيح معرف التصحيح تعيين بيانات السحابة لشخص الاتصال بوضوح.
- هذا المعلمة ذات صلة إذا اتصل مستخدم بالدعم لأسباب دعم (رسالة خطأ، طلب بيانات، مساعدة).
- يُوصى بترك هذا الحقل فارغًا ما لم يكن دعم البيانات المباشر من الفريق التقني مطلوبًا.
- يجب أن يكون معرف التصحيح المخزن فريدًا لضمان الحفظ الصحيح.

3. تخصيص التخزين (موقع تخزين البيانات):
- بهذا المعلمة يمكن للمستخدم تحديد موقع تخزين بياناته.
- الإعداد الافتراضي هو <b>'السحابة والمحلي'</b>، حيث تُخزن البيانات في خادم السحابة ومحليًا على الجهاز (شريطة وجود اتصال بالإنترنت).
- عند اختيار <b>'محلي فقط'</b>، تُخزن البيانات حصريًا محليًا على جهاز المستخدم.
- الخيار <b>'سحابة فقط'</b> يخزن البيانات حصريًا في السحابة.

4. PIN 2FA المحلي:
- يخدم هذا الـ PIN لحماية قاعدة البيانات المحلية إذا كان التحقق بخطوتين (2FA) مفعلاً لكن لا يوجد اتصال بالإنترنت.
- في حال انقطاع الإنترنت لتجاوز 2FA، يظهر نافذة إدخال PIN، ويبدأ التطبيق فقط بعد إدخال PIN الصحيح.
- هذا يضمن حماية البيانات المحلية ويعمل كإجراء أمان إضافي، حيث غالبًا ما تحظر تطبيقات أخرى الاستخدام المحلي تمامًا في مثل هذه الحالات.

5. عدد مجموعات البيانات المحملة:
- تحدد هذه القيمة الحد الأقصى لعدد مجموعات البيانات التي تُحمل من الخادم إلى التطبيق وبالتالي تُعرض محليًا.
- تقليل هذا العدد يمكن أن يحسن أداء التطبيق، حيث تكون عملية التحميل المحلية أسرع.
- وظيفة البحث (الفلتر) مستقلة عن هذا: تُنفذ دائمًا على جميع بيانات السحابة (أو قاعدة البيانات المحلية) وتوفر جميع مجموعات البيانات الموجودة، بغض النظر عن عدد البيانات المحملة المحدد.

6. حفظ الإعدادات:
- يجب حفظ المعلمات المدخلة أو المعدلة.
- <b>انتبه:</b> عند تغيير موقع التخزين (تخصيص التخزين)، سيتم تسجيل خروج المستخدم تلقائيًا لأسباب تقنية.
- هذا ضروري لتعيين الكوكيز بشكل صحيح وللحفاظ على حالة محددة للتطبيق.
- لتجنب تسجيل الخروج التلقائي، يجب إلغاء عملية الحفظ.

ملاحظة
وصف مفصل للتطبيق موجود في دليل المستخدم المرتبط لدينا
https://vendor.example/_doc/mirera/mireRaUserGuide_{Language}.pdf
";
                // After any matched case Body is non-empty. The empty string it starts with is
                // seen only by the render during the delay, or when Language matches none of the
                // twelve labels on every pass so far.
                break;

            // The Chinese text uses full-width colons and parentheses. A search over all cases for
            // ":" or "(" to find section headings skips this text.
            case "ZH":

                // The <b> markers are plain characters inside the string. This class does nothing
                // to them, and how they appear depends on how the Help component treats
                // DocumentBody.
                Body = $@"
1. 设置：
- 在设置下，可以管理应用的四个核心参数：调试 ID、存储分配、本地 2FA PIN，以及从服务器加载（本地显示）的数据集数量。

2. 调试 ID：
- 调试 ID 允许明确分配联系人的云数据。
- 如果用户因支持原因联系支持（错误消息、数据查询、协助），此参数相关。
- 建议除非需要技术团队的直接数据支持，否则留空此字段。
- 存储的调试 ID 必须唯一，以确保正确保存。

3. 存储分配（数据存储位置）：
- 使用此参数，用户可以定义数据的存储位置。
- 默认设置是 <b>'云端和本地'</b>，数据同时存储在云服务器和设备本地（前提是有互联网连接）。
- 选择 <b>'仅本地'</b> 时，数据仅本地存储在用户设备上。
- 选项 <b>'仅云端'</b> 仅在云端存储数据。

4. 本地 2FA PIN：
- 此 PIN 用于保护本地数据库，当双因素认证 (2FA) 激活但无互联网连接时。
- 如果断开互联网以绕过 2FA，会出现 PIN 输入窗口，只有正确输入 PIN 后应用才会启动。
- 这确保本地数据保护，并作为额外安全措施，因为其他应用在这种情况下往往完全阻止本地使用。

5. 加载的数据集数量：
- 此值确定从服务器加载到应用中并本地显示的数据集最大数量。
- 减少此数量可以改善应用性能，因为本地加载过程更快。
- 搜索功能（过滤器）独立于此：它始终在所有云数据（或本地 DB）上执行，并提供所有找到的数据集，无论设置的加载数据数量如何。

6. 保存设置：
- 输入或更改的参数必须保存。
- <b>注意：</b> 如果更改存储位置（存储分配），用户将因技术原因自动注销。
- 这是必要的，以便正确设置 cookie 并保持应用定义状态。
- 要避免自动注销，必须取消保存过程。

注意
应用的详细描述可在我们链接的用户手册中找到
https://vendor.example/_doc/mirera/mireRaUserGuide_{Language}.pdf
";
                // Only one case body runs per pass, so the order of the cases has no effect on the
                // result. A new language can be added anywhere in the switch as long as its label
                // is unique, because a duplicate label is a compile error.
                break;

            // Like every label here, "HI" is compared against the whole Language string, so a
            // regional form such as "HI-IN" falls through with Body unchanged.
            case "HI":

                // Terms such as PIN, 2FA and DB stay in Latin script inside the Devanagari text,
                // written the same way as in the other cases.
                Body = $@"
1. सेटिंग्स:
- सेटिंग्स के अंतर्गत ऐप के चार केंद्रीय पैरामीटर प्रबंधित किए जा सकते हैं: डिबग आईडी, स्टोरेज एलोकेशन, लोकल 2FA PIN, और सर्वर से लोड किए गए (लोकली डिस्प्ले किए गए) डेटासेट की संख्या।

2. डिबग आईडी:
- डिबग आईडी संपर्क व्यक्ति के क्लाउड डेटा की स्पष्ट असाइनमेंट की अनुमति देती है।
- यह पैरामीटर प्रासंगिक है यदि उपयोगकर्ता सपोर्ट कारणों से सपोर्ट से संपर्क करता है (एरर मैसेज, डेटा क्वेरी, सहायता)।
- सिफारिश की जाती है कि इस फ़ील्ड को खाली छोड़ें जब तक कि तकनीकी टीम से डायरेक्ट डेटा सपोर्ट की आवश्यकता न हो।
- स्टोर की गई डिबग आईडी अद्वितीय होनी चाहिए ताकि सही सेविंग सुनिश्चित हो।

3. स्टोरेज एलोकेशन (डेटा स्टोरेज लोकेशन):
- इस पैरामीटर से उपयोगकर्ता अपने डेटा का स्टोरेज लोकेशन निर्धारित कर सकता है।
- डिफ़ॉल्ट सेटिंग <b>'क्लाउड और लोकल'</b> है, जहां डेटा क्लाउड सर्वर और डिवाइस पर लोकली दोनों पर स्टोर होता है (इंटरनेट कनेक्शन होने पर)।
- <b>'केवल लोकल'</b> चुनने पर डेटा केवल उपयोगकर्ता के डिवाइस पर लोकली स्टोर होता है।
- विकल्प <b>'केवल क्लाउड'</b> डेटा केवल क्लाउड पर स्टोर करता है।

4. लोकल 2FA PIN:
- यह PIN लोकल डेटाबेस की सुरक्षा के लिए काम करता है यदि टू-फैक्टर ऑथेंटिकेशन (2FA) सक्रिय है लेकिन इंटरनेट कनेक्शन उपलब्ध नहीं है।
- यदि 2FA को बायपास करने के लिए इंटरनेट डिस्कनेक्ट किया जाता है, तो PIN एंट्री विंडो दिखाई देती है, और सही PIN एंट्री पर ही ऐप स्टार्ट होता है।
- यह लोकल डेटा प्रोटेक्शन सुनिश्चित करता है और अतिरिक्त सुरक्षा उपाय के रूप में काम करता है, क्योंकि अन्य ऐप्स ऐसे मामलों में लोकल उपयोग को पूरी तरह ब्लॉक कर देते हैं।

5. लोड किए गए डेटासेट की संख्या:
- यह वैल्यू सर्वर से ऐप में लोड और लोकली डिस्प्ले किए गए डेटासेट की अधिकतम संख्या निर्धारित करती है।
- इस संख्या को कम करने से ऐप परफॉर्मेंस सुधार सकती है, क्योंकि लोकल लोडिंग प्रोसेस तेज़ होती है।
- सर्च फ़ंक्शन (फ़िल्टर) इससे स्वतंत्र है: यह हमेशा सभी क्लाउड डेटा (या लोकल DB) पर एक्जीक्यूट होती है और सभी मिले डेटासेट प्रदान करती है, सेट लोडेड डेटा संख्या से स्वतंत्र।

6. सेटिंग्स सेव करना:
- एंटर या चेंज किए गए पैरामीटर सेव करने चाहिए।
- <b>ध्यान दें:</b> यदि स्टोरेज लोकेशन (स्टोरेज एलोकेशन) चेंज किया जाता है, तो तकनीकी कारणों से उपयोगकर्ता ऑटोमैटिकली लॉगआउट हो जाएगा।
- यह जरूरी है ताकि कुकीज़ सही सेट हों और ऐप डिफ़ाइंड स्टेटस बनाए रखे।
- ऑटोमैटिक लॉगआउट से बचने के लिए सेव प्रोसेस कैंसल करना चाहिए।

नोट
एप्लिकेशन का विस्तृत विवरण हमारे लिंक किए गए यूज़र मैनुअल में मिल सकता है
https://vendor.example/_doc/mirera/mireRaUserGuide_{Language}.pdf
";
                // Code added after the switch would run for matched and unmatched codes alike,
                // since a break here only leaves the switch and does not return from the method.
                break;
            // Reached for "ES" only. No other label maps to this text, so a regional Spanish code
            // resolves to nothing and leaves Body as it was.
            case "ES":

                // Accented letters such as ó and á are ordinary characters in a C# string and need
                // no escaping. They depend only on the source file being saved in an encoding that
                // keeps them.
                Body = $@"
1. Configuración:
- En Configuración se pueden gestionar cuatro parámetros centrales de la app: ID de depuración, Asignación de almacenamiento, PIN 2FA local y el número de conjuntos de datos cargados (mostrados localmente) desde el servidor.

2. ID de depuración:
- La ID de depuración permite la asignación clara de los datos en la nube de una persona de contacto.
- Este parámetro es relevante si un usuario contacta al soporte por motivos de asistencia (mensaje de error, consulta de datos, ayuda).
- Se recomienda dejar este campo vacío a menos que se requiera soporte de datos directo del equipo técnico.
- La ID de depuración almacenada debe ser única para garantizar un guardado correcto.

3. Asignación de almacenamiento (Ubicación de almacenamiento de datos):
- Con este parámetro el usuario puede definir la ubicación de almacenamiento de sus datos.
- El ajuste predeterminado es <b>'Nube y Local'</b>, donde los datos se almacenan tanto en el servidor en la nube como localmente en el dispositivo (siempre que exista conexión a internet).
- Al seleccionar <b>'Solo Local'</b>, los datos se guardan exclusivamente localmente en el dispositivo del usuario.
- La opción <b>'Solo Nube'</b> almacena los datos exclusivamente en la nube.

4. PIN 2FA local:
- Este PIN sirve para proteger la base de datos local si la Autenticación de dos factores (2FA) está activada pero no hay conexión a internet disponible.
- Si se desconecta internet para omitir la 2FA, aparece una ventana de entrada de PIN y la app solo se inicia tras introducir el PIN correcto.
- Esto garantiza la protección de los datos locales y sirve como medida de seguridad adicional, ya que otras apps suelen bloquear por completo el uso local en tales casos.

5. Número de conjuntos de datos cargados:
- Este valor determina el número máximo de conjuntos de datos que se cargan del servidor a la app y por tanto se muestran localmente.
- Reducir este número puede mejorar el rendimiento de la app, ya que el proceso de carga local es más rápido.
- La función de búsqueda (Filtro) es independiente de esto: siempre se ejecuta sobre todos los datos en la nube (o la BD local) y entrega todos los conjuntos de datos encontrados, independientemente del número de datos cargados establecido.

6. Guardado de la configuración:
- Los parámetros introducidos o modificados deben guardarse.
- <b>Atención:</b> Si se cambia la ubicación de almacenamiento (Asignación de almacenamiento), el usuario será desconectado automáticamente por razones técnicas.
- Esto es necesario para que las cookies se establezcan correctamente y la app mantenga un estado definido.
- Para evitar el cierre de sesión automático, debe cancelarse el proceso de guardado.

Nota
Una descripción detallada de la aplicación se encuentra en nuestro manual de usuario vinculado
https://vendor.example/_doc/mirera/mireRaUserGuide_{Language}.pdf
";
                // After this break, Body holds the Spanish text until a later pass matches a
                // different code. A later pass with an unmatched code keeps this text.
                break;

            // The label "ID" is a language code compared against Language. It has no connection to
            // the Debug ID wording inside the texts.
            case "ID":

                // Interpolation happens when this assignment runs, so the {Language} hole takes
                // the value Language has at that moment. A later change to Language does not
                // update Body until the switch runs again.
                Body = $@"
1. Pengaturan:
- Di bawah Pengaturan, empat parameter sentral aplikasi dapat dikelola: ID Debug, Alokasi Penyimpanan, PIN 2FA Lokal, dan jumlah dataset yang dimuat (ditampilkan secara lokal) dari server.

2. ID Debug:
- ID Debug memungkinkan penetapan yang jelas dari data cloud orang kontak.
- Parameter ini relevan jika pengguna menghubungi dukungan untuk alasan dukungan (pesan kesalahan, permintaan data, bantuan).
- Disarankan untuk meninggalkan bidang ini kosong kecuali dukungan data langsung dari tim teknis diperlukan.
- ID Debug yang disimpan harus unik untuk memastikan penyimpanan yang benar.

3. Alokasi Penyimpanan (Lokasi Penyimpanan Data):
- Dengan parameter ini, pengguna dapat menentukan lokasi penyimpanan data mereka.
- Pengaturan default adalah <b>'Cloud dan Lokal'</b>, di mana data disimpan baik di server cloud maupun secara lokal di perangkat (dengan syarat ada koneksi internet).
- Saat memilih <b>'Hanya Lokal'</b>, data disimpan secara eksklusif secara lokal di perangkat pengguna.
- Opsi <b>'Hanya Cloud'</b> menyimpan data secara eksklusif di cloud.

4. PIN 2FA Lokal:
- PIN ini berfungsi untuk melindungi database lokal jika Autentikasi Dua Faktor (2FA) diaktifkan tetapi tidak ada koneksi internet.
- Jika internet terputus untuk melewati 2FA, muncul jendela masukan PIN, dan aplikasi hanya mulai setelah masukan PIN yang benar.
- Ini memastikan perlindungan data lokal dan berfungsi sebagai langkah keamanan tambahan, karena aplikasi lain sering memblokir penggunaan lokal sepenuhnya dalam kasus seperti itu.

5. Jumlah Dataset yang Dimuat:
- Nilai ini menentukan jumlah maksimum dataset yang dimuat dari server ke aplikasi dan karenanya ditampilkan secara lokal.
- Mengurangi jumlah ini dapat meningkatkan performa aplikasi, karena proses pemuatan lokal lebih cepat.
- Fungsi pencarian (Filter) independen dari ini: selalu dieksekusi pada semua data cloud (atau DB lokal) dan memberikan semua dataset yang ditemukan, terlepas dari jumlah data yang dimuat yang ditetapkan.

6. Menyimpan Pengaturan:
- Parameter yang dimasukkan atau diubah harus disimpan.
- <b>Perhatian:</b> Jika lokasi penyimpanan (Alokasi Penyimpanan) diubah, pengguna akan otomatis logout karena alasan teknis.
- Ini diperlukan agar cookie diatur dengan benar dan aplikasi mempertahankan status yang terdefinisi.
- Untuk menghindari logout otomatis, proses penyimpanan harus dibatalkan.

Catatan
Deskripsi rinci aplikasi dapat ditemukan di manual pengguna yang tertaut kami
https://vendor.example/_doc/mirera/mireRaUserGuide_{Language}.pdf
";
                // Assigning Body does not itself trigger a render. The new text appears on the
                // render ComponentBase performs after the method's task completes.
                break;

            // Reached only for "PT". A stored "pt" read from platform storage is used unchanged
            // and does not land here.
            case "PT":

                // Like every case text, this is a literal in code: no resource lookup and no T
                // call is involved. Changing the wording of any language means editing these
                // strings directly.
                Body = $@"
1. Configurações:
- Em Configurações, você pode gerenciar quatro parâmetros centrais do app: ID de depuração, Alocação de armazenamento, PIN 2FA local e o número de conjuntos de dados carregados (exibidos localmente) do servidor.

2. ID de depuração:
- O ID de depuração permite a atribuição clara dos dados na nuvem de uma pessoa de contato.
- Esse parâmetro é relevante se um usuário contatar o suporte por motivos de assistência (mensagem de erro, consulta de dados, ajuda).
- Recomenda-se deixar esse campo vazio, a menos que seja necessário suporte de dados direto da equipe técnica.
- O ID de depuração salvo deve ser único para garantir uma gravação correta.

3. Alocação de armazenamento (Localização de armazenamento de dados):
- Com esse parâmetro, o usuário pode definir a localização de armazenamento dos seus dados.
- A configuração padrão é <b>'Nuvem e Local'</b>, onde os dados são armazenados tanto no servidor na nuvem quanto localmente no dispositivo (desde que haja conexão com a internet).
- Ao selecionar <b>'Apenas Local'</b>, os dados são salvos exclusivamente localmente no dispositivo do usuário.
- A opção <b>'Apenas Nuvem'</b> armazena os dados exclusivamente na nuvem.

4. PIN 2FA local:
- Esse PIN serve para proteger o banco de dados local se a Autenticação de dois fatores (2FA) estiver ativada mas não houver conexão com a internet disponível.
- Se a internet for desconectada para contornar a 2FA, aparece uma janela de entrada de PIN e o app só inicia após entrada correta do PIN.
- Isso garante a proteção dos dados locais e serve como medida de segurança adicional, pois outros apps frequentemente bloqueiam completamente o uso local nesses casos.

5. Número de conjuntos de dados carregados:
- Esse valor determina o número máximo de conjuntos de dados carregados do servidor para o app e, portanto, exibidos localmente.
- Reduzir esse número pode melhorar o desempenho do app, pois o processo de carregamento local é mais rápido.
- A função de pesquisa (Filtro) é independente disso: ela é sempre executada em todos os dados na nuvem (ou no BD local) e fornece todos os conjuntos de dados encontrados, independentemente do número de dados carregados definido.

6. Salvamento das configurações:
- Os parâmetros inseridos ou alterados devem ser salvos.
- <b>Atenção:</b> Se a localização de armazenamento (Alocação de armazenamento) for alterada, o usuário será desconectado automaticamente por razões técnicas.
- Isso é necessário para que os cookies sejam definidos corretamente e o app mantenha um estado definido.
- Para evitar o logout automático, o processo de salvamento deve ser cancelado.

Nota
Uma descrição detalhada do aplicativo está disponível em nosso manual do usuário vinculado
https://vendor.example/_doc/mirera/mireRaUserGuide_{Language}.pdf
";
                // SRL and SRC are the only three-letter labels; the other ten are two letters.
                // Whatever writes the selected or stored language must produce these exact strings
                // for either Serbian text to appear.
                break;

            // This text and the SRC case below hold the same content in two scripts. Edits to one
            // need the same edit in the other.
            case "SRL":

                // Latin-script text. The letters š, č, ć, ž and đ are ordinary string characters
                // and need no escaping.
                Body = $@"
1. Podešavanja:
- Pod Podešavanjima se mogu upravljati četiri centralna parametra aplikacije: Debug ID, Dodela skladišta, Lokalni 2FA PIN i broj učitanih (lokalno prikazanih) skupova podataka sa servera.

2. Debug ID:
- Debug ID omogućava jasnu dodelu cloud podataka kontakt osobe.
- Ovaj parametar je relevantan ako korisnik kontaktira podršku iz razloga podrške (poruka o grešci, upit podataka, pomoć).
- Preporučuje se ostaviti ovo polje prazno osim ako je potreban direktan podatkovni suport od tehničkog tima.
- Sačuvani Debug ID mora biti jedinstven da bi se osiguralo ispravno čuvanje.

3. Dodela skladišta (Lokacija skladištenja podataka):
- Pomoću ovog parametra korisnik može definisati lokaciju skladištenja svojih podataka.
- Podrazumevano podešavanje je <b>'Cloud i Lokalno'</b>, gde se podaci čuvaju i na cloud serveru i lokalno na uređaju (pod uslovom da postoji internet veza).
- Prilikom izbora <b>'Samo Lokalno'</b>, podaci se čuvaju isključivo lokalno na uređaju korisnika.
- Opcija <b>'Samo Cloud'</b> čuva podatke isključivo u cloudu.

4. Lokalni 2FA PIN:
- Ovaj PIN služi za zaštitu lokalne baze podataka ako je Dvofaktorska autentifikacija (2FA) aktivirana ali nema internet veze.
- Ako se internet prekine da bi se zaobišla 2FA, pojavljuje se prozor za unos PIN-a, i aplikacija se pokreće samo nakon ispravnog unosa PIN-a.
- Ovo osigurava zaštitu lokalnih podataka i služi kao dodatna mera bezbednosti, jer druge aplikacije često potpuno blokiraju lokalnu upotrebu u takvim slučajevima.

5. Broj učitanih skupova podataka:
- Ova vrednost određuje maksimalan broj skupova podataka koji se učitavaju sa servera u aplikaciju i time prikazuju lokalno.
- Smanjenje ovog broja može poboljšati performanse aplikacije, jer je lokalni proces učitavanja brži.
- Funkcija pretrage (Filter) je nezavisna od ovoga: uvek se izvršava preko svih cloud podataka (ili lokalne DB) i isporučuje sve pronađene skupove podataka, nezavisno od podešenog broja učitanih podataka.

6. Čuvanje podešavanja:
- Uneti ili izmenjeni parametri moraju se sačuvati.
- <b>Pažnja:</b> Ako se promeni lokacija skladištenja (Dodela skladišta), korisnik će biti automatski odjavljen iz tehničkih razloga.
- Ovo je neophodno da bi se kolačići ispravno postavili i da aplikacija održi definisano stanje.
- Da bi se izbeglo automatsko odjavljivanje, proces čuvanja mora biti otkazan.

Napomena
Detaljan opis aplikacije nalazi se u našem povezanom korisničkom priručniku
https://vendor.example/_doc/mirera/mireRaUserGuide_{Language}.pdf
";
                // Both Serbian cases have the same sections in the same order. Switching between
                // SRL and SRC changes only the script of Body and the code at the end of the
                // manual link.
                break;

            // Same content as the SRL case above in the other script; keep both in step.
            case "SRC":

                // Cyrillic text that keeps Debug ID, cloud, PIN, 2FA and DB in Latin letters, as
                // in the Latin-script case.
                Body = $@"
1. Подешавања:
- Под Подешавањима се могу управљати четири централна параметра апликације: Debug ID, Додела складишта, Локални 2FA PIN и број учитаних (локално приказаних) скупова података са сервера.

2. Debug ID:
- Debug ID омогућава јасну доделу cloud података контакт особе.
- Овај параметар је релевантан ако корисник контактира подршку из разлога подршке (порука о грешци, упит података, помоћ).
- Препоручује се оставити ово поље празно осим ако је потребан директан податковни супорт од техничког тима.
- Сачувани Debug ID мора бити јединствен да би се осигурало исправно чување.

3. Додела складишта (Локација складиштења података):
- Помоћу овог параметра корисник може дефинисати локацију складиштења својих података.
- Подразумевано подешавање је <b>'Cloud и Локално'</b>, где се подаци чувају и на cloud серверу и локално на уређају (под условом да постоји интернет веза).
- Приликом избора <b>'Само Локално'</b>, подаци се чувају искључиво локално на уређају корисника.
- Опција <b>'Само Cloud'</b> чува податке искључиво у cloudu.

4. Локални 2FA PIN:
- Овај PIN служи за заштиту локалне базе података ако је Двофакторска аутентификација (2FA) активирана али нема интернет везе.
- Ако се интернет прекине да би се заобишла 2FA, појављује се прозор за унос PIN-а, и апликација се покреће само након исправног уноса PIN-а.
- Ово осигурава заштиту локалних података и служи као додатна мера безбедности, јер друге апликације често потпуно блокирају локалну употребу у таквим случајевима.

5. Број учитаних скупова података:
- Ова вредност одређује максималан број скупова података који се учитавају са сервера у апликацију и тиме приказују локално.
- Смањење овог броја може побољшати перформансе апликације, јер је локални процес учитавања бржи.
- Функција претраге (Филтер) је независна од овога: увек се извршава преко свих cloud података (или локалне DB) и испоручује све пронађене скупове података, независно од подешеног броја учитаних података.

6. Чување подешавања:
- Унети или измењени параметри морају се сачувати.
- <b>Пажња:</b> Ако се промени локација складиштења (Додела складишта), корисник ће бити аутоматски одјављен из техничких разлога.
- Ово је неопходно да би се колачићи исправно поставили и да апликација одржи дефинисано стање.
- Да би се избегло аутоматско одјављивање, процес чувања мора бити отказан.

Напомена
Детаљан опис апликације налази се у нашем повезаном корисничком приручнику
https://vendor.example/_doc/mirera/mireRaUserGuide_{Language}.pdf
";
                // Last case. To add a language, this class needs only a new case with its own
                // label and full text. The label must equal, character for character, what the app
                // state or platform storage supplies.
                break;

        }
    }
}
