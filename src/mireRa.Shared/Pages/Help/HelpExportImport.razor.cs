/*
 * Shows the Export/Import help page in the user's language by passing a localized, HTML-bearing
 * text block to the shared pE.Pages.Help component. Each time parameters are set,
 * OnParametersSetAsync first fills Language if it is blank. It tries the app state's selected
 * language, then a value read through the platform service, and finally falls back to "EN",
 * showing a message box if the stored read reports an error. It then copies the text for that
 * language code into the Body field. BuildRenderTree passes Body and Language on as parameters, so
 * the text only appears on the render after the assignment.
 */
using Microsoft.AspNetCore.Components;
using nortetix.UI.Services;
using pE.Services.AppState;
using pE.Services.GlobalState;
using pE.Services.Platform;
using pE.Services.SqlClient;
using pE.Utility;
using System.Threading.Tasks;

namespace mireRa.Shared.Pages.Help;

/// <summary>
/// The view is built by hand in BuildRenderTree, and that single child component is all this
/// component renders.
/// </summary>
public class HelpExportImport : ComponentBase
{
  /// <summary>
  /// _platform supplies the storage read used as the second source for the language.
  /// </summary>
  [Inject]
  protected IPlatformBase _platform { get; set; }

  /// <summary>
  /// _globalState only contributes the storage key prefix, LocalStorage.language, which is joined
  /// with the application name.
  /// </summary>
  [Inject]
  private IGlobalStateBase _globalState { get; set; }

  /// <summary>
  /// _appState is asked first for a selected language, and it also translates the error box title
  /// and text.
  /// </summary>
  [Inject]
  private IAppStateBase _appState { get; set; }

  /// <summary>
  /// _messageBoxService is used only when the stored-language read reports an error, and the call
  /// is awaited before the fallback language is set.
  /// </summary>
  [Inject]
  private IMessageBoxService _messageBoxService { get; set; }




/// <summary>
/// Opens one pE.Pages.Help component with the current Body and Language. The sequence numbers 0, 1
/// and 2 are fixed literals so the renderer's diff can match the same frames on every render, which
/// means they have to stay constant rather than be computed at run time.
/// </summary>
protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
{
    __builder.OpenComponent<pE.Pages.Help>(0);
    // Body is read at render time, so a render that happens while OnParametersSetAsync is still
    // awaiting passes the empty initial string.
    __builder.AddComponentParameter(1, "DocumentBody", Body);
    __builder.AddComponentParameter(2, "Language", Language);
    __builder.CloseComponent();
}

  /// <summary>
  /// Resolved in OnParametersSetAsync only when it is null, empty or whitespace; once set it keeps
  /// its value, so later parameter sets skip the lookup and only redo the switch. The same value
  /// selects the body text and becomes the suffix of the manual file name inside that text.
  /// </summary>
  public string Language { get; set; }

  /// <summary>
  /// Starts empty so the child never gets a null body. If Language matches no case, Body keeps
  /// whatever was last assigned.
  /// </summary>
  string Body = string.Empty;

  /// <summary>
  /// ComponentBase renders once when this method first yields at an await and again after it
  /// completes. The child therefore sees the empty Body first and the localized text on the second
  /// render.
  /// </summary>
  protected override async Task OnParametersSetAsync()
  {
    // A fixed 30 ms pause before resolution. As the first await, it is also the point where the
    // initial render with the empty Body takes place.
    await Task.Delay(30);
    // Null, empty and whitespace-only values all count as unset; any other value, even a code that
    // no case below matches, is kept as it is.
    if(string.IsNullOrWhiteSpace(Language))
    {

      // The in-memory selection wins over storage, so no storage read happens when the app state
      // already has a language.
      if(_appState.HasSelectedLanguage()) { Language = _appState.SelectedLanguage; }
      else
      {
        // Reads the stored language under a key made by concatenating the LocalStorage.language
        // entry with Appl.ApplicationName, so each application name gets its own stored value.
        ScalarModel scalar = await _platform.GetAsync(_globalState.LocalStorage.language + Appl.ApplicationName);
        // A stored value is used only when the result exists, has no error text and has a
        // non-empty string value; for example, an empty out_err with out_value_str "DE" sets
        // Language to "DE".
        if(scalar != null && string.IsNullOrEmpty(scalar.out_err) && !(string.IsNullOrEmpty(scalar.out_value_str))) { Language = scalar.out_value_str; }
        else
        {
          // The box appears only when out_err has text, so a null result or an empty value without
          // an error falls back silently. The title falls back to "Error" when translation yields
          // null. In the message, a null translation concatenates as empty, leaving a leading
          // space before the error text.
          if(scalar != null && !string.IsNullOrEmpty(scalar.out_err)) 
          { await _messageBoxService.ShowOkAsync(_appState?.T("Error") ?? "Error", _appState?.T(Appl.DefaultErrorText) + " " + scalar.out_err); }
          // Reached after a null result, an empty stored value or a reported error, so Language is
          // never blank after this point.
          Language = "EN";
        }
      }
    }
    // Matching is exact and case-sensitive: "en" or "de-DE" hits no case, so Body is not assigned
    // and keeps its previous value, which on first use is the empty string.
    switch(Language)
    {
      // Every case below has the same layout: three numbered sections, two image path lines, a
      // note and the manual link. The image paths and the link line are identical in all twelve
      // cases, so a change to one usually has to be made in all of them.
      case "EN":
        // Raw interpolated string: the indentation of the closing quotes is stripped from every
        // line, and each content line must be indented at least that far. A literal brace would
        // have to be doubled, because single braces mark interpolation. The manual link takes its
        // suffix from the resolved Language, also when it came from storage or the "EN" default.
        Body = $"""

        1. Export/Import (Data Management):
        - The menu option <b>Export/Import</b> allows access to saved data via the export function or the loading of existing data into the application via the import function.

        2. Export Function:
        - Data can be exported in three different formats: <b>CSV</b> (ideal for spreadsheets like Excel), <b>Json</b>, and <b>XML</b>.
        - The export is divided into individual application areas, including: To-Dos, Tasks, Sharing Users, Parameters, and the User Profile.
        _content/mireRa.Shared/img/video_Export.gif

        3. Import Function:
        - Data is imported by pasting the formatted data into a <b>Textarea</b> on the Export/Import form.
        - The data must be structured line by line.
        - The correct formatting is: <b>To-Do Entry</b>, followed by a colon (':'), followed by the enumerated <b>Tasks</b>, separated by commas.
        - Example for formatting: 'Meeting: Room, Invitations, Reports'.
        _content/mireRa.Shared/img/video_Import.gif

        Note
        A detailed description of the application can be found in our linked user manual
        https://docs.example/_doc/mirera/mireRaUserGuide_{Language}.pdf

        """;
        break;
      case "DE":
        // Follows the same raw string rules as the EN case; here the interpolated {Language} is
        // always "DE", because this branch runs only for that code.
        Body = $"""

        1. Export/Import (Datenverwaltung):
        - Die Menüoption <b>Export/Import</b> ermöglicht den Zugriff auf gespeicherte Daten über die Export-Funktion oder das Laden bestehender Daten in die Anwendung über die Import-Funktion.

        2. Export-Funktion:
        - Daten können in drei verschiedenen Formaten exportiert werden: <b>CSV</b> (ideal für Tabellenkalkulationen wie Excel), <b>Json</b> und <b>XML</b>.
        - Der Export ist in einzelne Anwendungsbereiche unterteilt, darunter: To-Dos, Tasks, Sharing Users, Parameters und das User Profile.
        _content/mireRa.Shared/img/video_Export.gif

        3. Import-Funktion:
        - Daten werden importiert, indem die formatierte Daten in ein <b>Textarea</b> auf dem Export/Import-Formular eingefügt werden.
        - Die Daten müssen zeilenweise strukturiert sein.
        - Das korrekte Format ist: <b>To-Do-Eintrag</b>, gefolgt von einem Doppelpunkt (':'), gefolgt von den aufgezählten <b>Tasks</b>, getrennt durch Kommas.
        - Beispiel für das Format: 'Meeting: Raum, Einladungen, Berichte'.
        _content/mireRa.Shared/img/video_Import.gif

        Hinweis
        Eine detaillierte Beschreibung der Anwendung finden Sie in unserem verlinkten Benutzerhandbuch
        https://docs.example/_doc/mirera/mireRaUserGuide_{Language}.pdf

        """;
        break;
      case "FR":
        Body = $"""

        1. Export/Import (Gestion des données) :
        - L'option de menu <b>Export/Import</b> permet d'accéder aux données enregistrées via la fonction d'export ou le chargement de données existantes dans l'application via la fonction d'import.

        2. Fonction Export :
        - Les données peuvent être exportées dans trois formats différents : <b>CSV</b> (idéal pour les tableurs comme Excel), <b>Json</b> et <b>XML</b>.
        - L'export est divisé en domaines d'application individuels, notamment : To-Dos, Tasks, Sharing Users, Parameters et le Profil utilisateur.
        _content/mireRa.Shared/img/video_Export.gif

        3. Fonction Import :
        - Les données sont importées en collant les données formatées dans une <b>Textarea</b> sur le formulaire Export/Import.
        - Les données doivent être structurées ligne par ligne.
        - Le format correct est : <b>Entrée To-Do</b>, suivi d'un deux-points (':'), suivi des <b>Tasks</b> énumérés, séparés par des virgules.
        - Exemple de format : 'Réunion : Salle, Invitations, Rapports'.
        _content/mireRa.Shared/img/video_Import.gif

        Note
        Une description détaillée de l'application se trouve dans notre manuel utilisateur lié
        https://docs.example/_doc/mirera/mireRaUserGuide_{Language}.pdf

        """;
        break;
      case "IT":
        Body = $"""

        1. Export/Import (Gestione dati):
        - L'opzione di menu <b>Export/Import</b> consente l'accesso ai dati salvati tramite la funzione di esportazione o il caricamento di dati esistenti nell'applicazione tramite la funzione di importazione.

        2. Funzione Export:
        - I dati possono essere esportati in tre diversi formati: <b>CSV</b> (ideale per fogli di calcolo come Excel), <b>Json</b> e <b>XML</b>.
        - L'esportazione è divisa in singole aree dell'applicazione, tra cui: To-Dos, Tasks, Sharing Users, Parameters e il Profilo utente.
        _content/mireRa.Shared/img/video_Export.gif

        3. Funzione Import:
        - I dati vengono importati incollando i dati formattati in una <b>Textarea</b> sul modulo Export/Import.
        - I dati devono essere strutturati riga per riga.
        - Il formato corretto è: <b>Voce To-Do</b>, seguito da due punti (':'), seguito dai <b>Tasks</b> elencati, separati da virgole.
        - Esempio di formato: 'Riunione: Sala, Inviti, Rapporti'.
        _content/mireRa.Shared/img/video_Import.gif

        Nota
        Una descrizione dettagliata dell'applicazione si trova nel nostro manuale utente collegato
        https://docs.example/_doc/mirera/mireRaUserGuide_{Language}.pdf

        """;
        break;
      // Right-to-left Arabic text shares one string with Latin HTML tags and product terms such as
      // CSV, Json and Textarea.
      case "AR":
        Body = $"""

        1. تصدير/استيراد (إدارة البيانات):
        - خيار القائمة <b>تصدير/استيراد</b> يتيح الوصول إلى البيانات المحفوظة عبر وظيفة التصدير أو تحميل البيانات الموجودة في التطبيق عبر وظيفة الاستيراد.

        2. وظيفة التصدير:
        - يمكن تصدير البيانات بثلاث صيغ مختلفة: <b>CSV</b> (مثالية لجداول البيانات مثل Excel)، <b>Json</b>، و <b>XML</b>.
        - يتم تقسيم التصدير إلى مجالات التطبيق الفردية، بما في ذلك: المهام (To-Dos)، المهام الفرعية (Tasks)، مستخدمو المشاركة، المعلمات، وملف المستخدم الشخصي.
        _content/mireRa.Shared/img/video_Export.gif

        3. وظيفة الاستيراد:
        - يتم استيراد البيانات بلصق البيانات المنسقة في <b>Textarea</b> على نموذج التصدير/الاستيراد.
        - يجب أن تكون البيانات مرتبة سطرًا بسطر.
        - الصيغة الصحيحة هي: <b>إدخال To-Do</b>، متبوعًا بنقطتين (':')، متبوعًا بالـ <b>Tasks</b> المُعددة، مفصولة بفواصل.
        - مثال على الصيغة: 'اجتماع: غرفة، دعوات، تقارير'.
        _content/mireRa.Shared/img/video_Import.gif

        ملاحظة
        وصف مفصل للتطبيق موجود في دليل المستخدم المرتبط لدينا
        https://docs.example/_doc/mirera/mireRaUserGuide_{Language}.pdf

        """;
        break;
      // Headings use full-width punctuation, while the import example keeps an ASCII colon and
      // ASCII commas, like the format described in the line above it.
      case "ZH":
        Body = $"""

        1. 导出/导入（数据管理）：
        - 菜单选项 <b>导出/导入</b> 允许通过导出功能访问已保存数据，或通过导入功能将现有数据加载到应用程序中。

        2. 导出功能：
        - 数据可以三种不同格式导出：<b>CSV</b>（适合电子表格如 Excel）、<b>Json</b> 和 <b>XML</b>。
        - 导出分为单个应用程序区域，包括：待办事项 (To-Dos)、任务 (Tasks)、共享用户、参数和用户资料。
        _content/mireRa.Shared/img/video_Export.gif

        3. 导入功能：
        - 通过将格式化数据粘贴到导出/导入表单上的 <b>Textarea</b> 中导入数据。
        - 数据必须逐行结构化。
        - 正确格式为：<b>To-Do 条目</b>，后跟冒号 (':')，后跟枚举的 <b>Tasks</b>，用逗号分隔。
        - 格式示例：'会议: 房间, 邀请, 报告'。
        _content/mireRa.Shared/img/video_Import.gif

        注意
        应用的详细描述可在我们链接的用户手册中找到
        https://docs.example/_doc/mirera/mireRaUserGuide_{Language}.pdf

        """;
        break;
      case "HI":
        Body = $"""

        1. निर्यात/आयात (डेटा प्रबंधन):
        - मेनू विकल्प <b>निर्यात/आयात</b> निर्यात फ़ंक्शन के माध्यम से सहेजे गए डेटा तक पहुंच की अनुमति देता है या आयात फ़ंक्शन के माध्यम से मौजूदा डेटा को एप्लिकेशन में लोड करता है।

        2. निर्यात फ़ंक्शन:
        - डेटा तीन अलग-अलग प्रारूपों में निर्यात किया जा सकता है: <b>CSV</b> (एक्सेल जैसे स्प्रेडशीट के लिए आदर्श), <b>Json</b>, और <b>XML</b>।
        - निर्यात व्यक्तिगत एप्लिकेशन क्षेत्रों में विभाजित है, जिसमें शामिल हैं: टू-डूज़, टास्क्स, शेयरिंग यूज़र्स, पैरामीटर्स, और यूज़र प्रोफ़ाइल।
        _content/mireRa.Shared/img/video_Export.gif

        3. आयात फ़ंक्शन:
        - डेटा को निर्यात/आयात फॉर्म पर <b>Textarea</b> में फॉर्मेटेड डेटा पेस्ट करके आयात किया जाता है।
        - डेटा को लाइन दर लाइन संरचित होना चाहिए।
        - सही फॉर्मेट है: <b>To-Do एंट्री</b>, उसके बाद कोलन (':'), उसके बाद गिनाए गए <b>Tasks</b>, अल्पविराम से अलग।
        - फॉर्मेट का उदाहरण: 'मीटिंग: कमरा, निमंत्रण, रिपोर्ट'।
        _content/mireRa.Shared/img/video_Import.gif

        नोट
        एप्लिकेशन का विस्तृत विवरण हमारे लिंक किए गए यूज़र मैनुअल में मिल सकता है
        https://docs.example/_doc/mirera/mireRaUserGuide_{Language}.pdf

        """;
        break;
      case "ES":
        Body = $"""

        1. Exportar/Importar (Gestión de datos):
        - La opción de menú <b>Exportar/Importar</b> permite acceder a los datos guardados mediante la función de exportación o cargar datos existentes en la aplicación mediante la función de importación.

        2. Función de Exportación:
        - Los datos se pueden exportar en tres formatos diferentes: <b>CSV</b> (ideal para hojas de cálculo como Excel), <b>Json</b> y <b>XML</b>.
        - La exportación está dividida en áreas individuales de la aplicación, incluyendo: To-Dos, Tasks, Sharing Users, Parameters y el Perfil de usuario.
        _content/mireRa.Shared/img/video_Export.gif

        3. Función de Importación:
        - Los datos se importan pegando los datos formateados en un <b>Textarea</b> en el formulario Exportar/Importar.
        - Los datos deben estar estructurados línea por línea.
        - El formato correcto es: <b>Entrada To-Do</b>, seguido de dos puntos (':'), seguido de los <b>Tasks</b> enumerados, separados por comas.
        - Ejemplo de formato: 'Reunión: Sala, Invitaciones, Informes'.
        _content/mireRa.Shared/img/video_Import.gif

        Nota
        Una descripción detallada de la aplicación se encuentra en nuestro manual de usuario vinculado
        https://docs.example/_doc/mirera/mireRaUserGuide_{Language}.pdf

        """;
        break;
      case "ID":
        Body = $"""

        1. Ekspor/Impor (Manajemen Data):
        - Opsi menu <b>Ekspor/Impor</b> memungkinkan akses ke data yang disimpan melalui fungsi ekspor atau memuat data yang ada ke dalam aplikasi melalui fungsi impor.

        2. Fungsi Ekspor:
        - Data dapat diekspor dalam tiga format berbeda: <b>CSV</b> (ideal untuk spreadsheet seperti Excel), <b>Json</b>, dan <b>XML</b>.
        - Ekspor dibagi menjadi area aplikasi individu, termasuk: To-Dos, Tasks, Sharing Users, Parameters, dan Profil Pengguna.
        _content/mireRa.Shared/img/video_Export.gif

        3. Fungsi Impor:
        - Data diimpor dengan menempelkan data yang diformat ke dalam <b>Textarea</b> pada formulir Ekspor/Impor.
        - Data harus terstruktur baris demi baris.
        - Format yang benar adalah: <b>Entri To-Do</b>, diikuti titik dua (':'), diikuti <b>Tasks</b> yang dienumerasi, dipisahkan koma.
        - Contoh format: 'Pertemuan: Ruangan, Undangan, Laporan'.
        _content/mireRa.Shared/img/video_Import.gif

        Catatan
        Deskripsi rinci aplikasi dapat ditemukan di manual pengguna yang tertaut kami
        https://docs.example/_doc/mirera/mireRaUserGuide_{Language}.pdf

        """;
        break;
      case "PT":
        Body = $"""

        1. Exportar/Importar (Gerenciamento de dados):
        - A opção de menu <b>Exportar/Importar</b> permite acessar os dados salvos pela função de exportação ou carregar dados existentes no aplicativo pela função de importação.

        2. Função de Exportação:
        - Os dados podem ser exportados em três formatos diferentes: <b>CSV</b> (ideal para planilhas como Excel), <b>Json</b> e <b>XML</b>.
        - A exportação é dividida em áreas individuais do aplicativo, incluindo: To-Dos, Tasks, Usuários de Compartilhamento, Parâmetros e o Perfil do usuário.
        _content/mireRa.Shared/img/video_Export.gif

        3. Função de Importação:
        - Os dados são importados colando os dados formatados em uma <b>Textarea</b> no formulário Exportar/Importar.
        - Os dados devem ser estruturados linha por linha.
        - O formato correto é: <b>Entrada To-Do</b>, seguido de dois pontos (':'), seguido das <b>Tasks</b> enumeradas, separadas por vírgulas.
        - Exemplo de formato: 'Reunião: Sala, Convites, Relatórios'.
        _content/mireRa.Shared/img/video_Import.gif

        Nota
        Uma descrição detalhada do aplicativo está disponível em nosso manual do usuário vinculado
        https://docs.example/_doc/mirera/mireRaUserGuide_{Language}.pdf

        """;
        break;
      // SRL holds the help text in Latin script and SRC below holds the same text in Cyrillic.
      // They are separate codes, and neither falls back to the other.
      case "SRL":
        Body = $"""

        1. Izvoz/Uvoz (Upravljanje podacima):
        - Opcija menija <b>Izvoz/Uvoz</b> omogućava pristup sačuvanim podacima preko funkcije izvoza ili učitavanje postojećih podataka u aplikaciju preko funkcije uvoza.

        2. Funkcija izvoza:
        - Podaci se mogu izvesti u tri različita formata: <b>CSV</b> (idealno za tabelarne programe kao Excel), <b>Json</b> i <b>XML</b>.
        - Izvoz je podeljen na pojedinačne oblasti aplikacije, uključujući: To-Dos, Tasks, Sharing Users, Parameters i Korisnički profil.
        _content/mireRa.Shared/img/video_Export.gif

        3. Funkcija uvoza:
        - Podaci se uvoze lepljenjem formatiranih podataka u <b>Textarea</b> na obrascu Izvoz/Uvoz.
        - Podaci moraju biti strukturisani red po red.
        - Ispravan format je: <b>Unos To-Do</b>, praćen dvotačkom (':'), praćen nabrojanim <b>Tasks</b>, odvojenim zarezima.
        - Primer formata: 'Sastanak: Soba, Pozivnice, Izveštaji'.
        _content/mireRa.Shared/img/video_Import.gif

        Napomena
        Detaljan opis aplikacije nalazi se u našem povezanom korisničkom priručniku
        https://docs.example/_doc/mirera/mireRaUserGuide_{Language}.pdf

        """;
        break;
      // Cyrillic counterpart of the SRL case; an edit to either one usually has to be mirrored in
      // the other.
      case "SRC":
        Body = $"""

        1. Извоз/Увоз (Управљање подацима):
        - Опција менија <b>Извоз/Увоз</b> омогућава приступ сачуваним подацима преко функције извоза или учитавање постојећих података у апликацију преко функције увоза.

        2. Функција извоза:
        - Подаци се могу извести у три различита формата: <b>CSV</b> (идеално за табеларне програме као Excel), <b>Json</b> и <b>XML</b>.
        - Извоз је подељен на појединачне области апликације, укључујући: To-Dos, Tasks, Sharing Users, Parameters и Кориснички профил.
        _content/mireRa.Shared/img/video_Export.gif

        3. Функција увоза:
        - Подаци се увозе лепљењем форматираних података у <b>Textarea</b> на обрасцу Извоз/Увоз.
        - Подаци морају бити структурисани ред по ред.
        - Исправан формат је: <b>Унос To-Do</b>, праћен двотачком (':'), праћен набројаним <b>Tasks</b>, одвојеним зарезима.
        - Пример формата: 'Састанак: Соба, Позивнице, Извештаји'.
        _content/mireRa.Shared/img/video_Import.gif

        Напомена
        Детаљан опис апликације налази се у нашем повезаном корисничком приручнику
        https://docs.example/_doc/mirera/mireRaUserGuide_{Language}.pdf

        """;
        // Last case. No default branch follows, which is why an unlisted code leaves Body as it
        // was.
        break;
    }

  }

}
