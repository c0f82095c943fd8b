/*
 * Gathers shared constants and enumerations; none of it holds state or runs code. GearConst
 * carries text and number formats, sort and insert-position codes, a default row cap, data item
 * names and MIME types. WebConst carries item names for web requests and cookies. The enums name
 * options, states and codes. Where no value is written, the first member is 0 and each next one
 * adds one. Every member is a const or an enum value, so C# copies the value into each assembly
 * that uses it at build time, and changing one here needs those assemblies rebuilt to take effect.
 */
using System;
using System.IO;

namespace SOLLALIX.Model_Const
{
    public static class GearConst
    {
        /// <summary>
        /// Carriage return followed by line feed; unlike Environment.NewLine it does not change
        /// with the platform the code runs on.
        /// </summary>
        public const string CrLf = "\r\n";
        /// <summary>
        /// At 96 dots per inch one WPF device-independent unit equals one pixel; at 144 DPI a
        /// length of 96 units covers 144 pixels, a scale of 1.5.
        /// </summary>
        public const int DPI = 96;

        /// <summary>
        /// Formatting with this culture gives a dot as decimal separator and a comma as group
        /// separator whatever the machine setting, e.g. 1234.5 with format N gives "1,234.50";
        /// parsing that text back needs the same culture or the separators are read differently.
        /// </summary>
        public const string CultureNeutral = "en-US"; // conversions resolves localized commas for decimals and thousands grouping
        /// <summary>
        /// Standard numeric format N: group separators plus the culture's default decimal count,
        /// which is two for en-US; a precision digit can be appended, as "N0" for no decimals.
        /// </summary>
        public const string FormatDouble = "N";
        /// <summary>
        /// Two-digit day, two-digit month, four-digit year; the "/" in a custom format is replaced
        /// by the date separator of the culture in use, so the same pattern can print another
        /// separator unless a culture such as CultureNeutral is passed.
        /// </summary>
        public const string FormatDate = "dd/MM/yyyy"; // HyperCare 4X Applications require the date format 

        public const string PrimaryKeyList = "PrimaryKey"; // primary key is required on all tables!
        /// <summary>
        /// The three values are -1, 0 and 1, so the sign alone gives the direction; since 0 is an
        /// int's default value, a sort field left unset reads as OrderNone.
        /// </summary>
        public const int OrderDesc = -1; // descending sort
        public const int OrderNone = 0; // no sort field
        public const int OrderAsc = 1; // ascending sort

        /// <summary>
        /// Both markers are negative so they never clash with a real zero-based column or row
        /// index; the row pair below reuses the same -1 and -2, so a value alone does not tell
        /// whether a row or a column marker was meant.
        /// </summary>
        public const int LastColumn = -1; // new column to be added in the right
        public const int NewColumn = -2; // new column to be added in the left
        public const int LastRow = -1; // new row to be added in the bottom
        public const int NewRow = -2; // new row to be added in the top

        /// <summary>
        /// Row cap as a number; c_dbMaxRows below is a string item name that reads like this
        /// constant's name but holds no number.
        /// </summary>
        public const int DbMaxRows = 1000;

        public const string DynFrmTitle = "FormTitle";
        // HyperCare 4X interface data item names
        internal const string c_dbFieldList = "dbFieldList";
        internal const string c_dbTable = "dbTable";
        public const string c_dbMaxRows = "DbMaxRows";
        public const string DynFrmdbWhere = "dbWhere";
        public const string DynFrmdbOrderBy = "dbOrderBy";
        public const string DynFrmCanInsert = "CanInsert";
        public const string DynFrmCanUpdate = "CanUpdate";
        public const string DynFrmCanDelete = "CanDelete";
        public const string DynFrmCanFilter = "CanFilter";
        public const string c_LastUpdate = "LastUpdate";
        public const string DynFrmTabTitle = "TabCaption";
        public const string DynFrmMasterTable = "MasterTable";
        public const string DynFrmDetailTable = "DetailTable";
        public const string TableType = "TableType";
        public const string TblTypeDetail = "Detail";
        
        /// <summary>
        /// Holds the standard JSON media type.
        /// </summary>
        public const string c_mime_jh4x = "application/json";
        /// <summary>
        /// Office Open XML media types for Word, Excel and PowerPoint files follow; media types
        /// compare without regard to case under the MIME standard, while a C# == check on these
        /// strings is case-sensitive.
        /// </summary>
        public const string c_mime_docx = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
        public const string c_mime_xlsx = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        public const string c_mime_imgjpg = "image/jpeg";
        public const string c_mime_imgpng = "image/png";
        public const string c_mime_pdf = "application/pdf";
        public const string c_mime_pptx = "application/vnd.openxmlformats-officedocument.presentationml.presentation";
        public const string c_mime_html = "text/html";
        public const string c_mime_plain = "text/plain";
        public const string c_mime_css = "text/css";
        public const string c_mime_jscript = "text/javascript";
        public const string c_mime_xml = "text/xml";
    }

    /// <summary>
    /// Several names here differ from GearConst ones only by letter case, such as "DbTable" against
    /// "dbTable"; string equality and a dictionary with the default comparer treat them as
    /// different keys.
    /// </summary>
    public static class WebConst
    {
        public const string c_controller = "Controller";
        public const string c_action = "Action";
        public const string c_filename = "FileName";
        public const string c_fileextlist = "FileExtensionList";

        public const string UserName = "hc_UserName"; // cookie item
        public const string UserPass = "hc_UserPass"; // cookie item
        public const string NewPass = "hcspa_NewPass";
        public const string DbSchemaType = "DbSchemaType";
        public const string DbSchemaTable = "DbSchemaTable";
        public const string DbSchemaRestrict = "DbSchemaRestrict";
        public const string DbFillSchema = "DbFillSchema";
        public const string DbCommand = "DbCommand";
        public const string DbFieldList = "DbFieldList";
        public const string DbTable = "DbTable";
        public const string DbWhere = "DbWhere";
        public const string DbOrderBy = "DbOrderBy";
        public const string MaxRows = "MaxRows";

        /// <summary>
        /// A text marker, not null itself; under default string comparison only the exact text,
        /// brackets and case included, matches it.
        /// </summary>
        public const string DbNullValue = "[db!null!value]"; // value received from Client meaning DB null
        public const string IsNew = "IsNew"; // used for DynamicFormTabs
        public const string MarkupType = "MarkupType";
    }

    /// <summary>
    /// Members without written values start at 0 and rise by one, so
    /// default(sollalix_BrowserEngine) and any field never set is None; the same holds for every
    /// enum here whose first member is None.
    /// </summary>
    public enum sollalix_BrowserEngine
    {
        None,
        Chromium,
    }

    public enum sollalix_BrowserInit
    {
        None,
        Demand,
        Startup,
    }

    /// <summary>
    /// Horizontal alignment; the names are those of the WPF alignment it is parsed to and from.
    /// </summary>
    public enum sollalix_Alignment
    {
        /// <summary>
        /// Left, Center, Right and Stretch take 0 to 3 in the same order as WPF
        /// HorizontalAlignment, so a cast by number and a parse by name give the same member.
        /// </summary>
        Left,
        Center,
        Right,
        Stretch
    }
    /// <summary>
    /// Face list steps: in their natural place, or one further.
    /// </summary>
    public static class hcListOrder
    {
        /// <summary>
        /// Plain int constants, not an enum, so any int is accepted where these are expected and
        /// nothing limits a value to 0 or 1.
        /// </summary>
        public const int Natural = 0;
        public const int Ascendant = 1;
    }
    /// <summary>
    /// Row index of a record form that stands for no stored row: a new record.
    /// </summary>
    public enum sollalix_Row
    {
        /// <summary>
        /// Both values are negative so they cannot be mistaken for a real zero-based row index; a
        /// cast from an int such as -3 still compiles and yields an unnamed value.
        /// </summary>
        Insert = -1,
        Current = -2,
    }
    public enum sollalix_ComboType
    {
        None,
        ComboFixed,
        ComboTable,
    }

    public enum sollalix_Controller
    {
        /// <summary>
        /// Member names are lower case, so ToString gives "app", "page" and so on, and Enum.Parse
        /// without ignoreCase accepts only that spelling.
        /// </summary>
        None,
        app,
        page,
        rest,
        help,
        index,
    }

    public enum sollalix_DataType
    {
        None,
        String,
        Integer,
        UInteger,
        Decimal,
        Double,
        Float,
        DateTime,
        Logical,
        Binary,
    }
    public enum sollalix_DbSchema
    {
        None,
        ByRestriction,
        Root,
        Relation,
        Table,
        TableColumns,
        TableAndView,
        View
    }
    public enum sollalix_ExpressionType
    {
        None,
        ExpressionColumn,
        ExpressionRow
    }
    public enum sollalix_FileFolder
    {
        /// <summary>
        /// Each value is a single bit and equals the same-named System.IO.FileAttributes value, so
        /// attributes combine with | and convert by cast; there is no member for 0, so the enum's
        /// default value has no name.
        /// </summary>
        ReadOnly = 1,
        Hidden   = 2,
        System   = 4,
        Directory = 16,
        Archive = 32,
        Temporary = 256,
        Compressed = 2048,
        Encrypted = 16384
    }
    public enum sollalix_FileType
    {
        None,
        Img,
        Pdf,
        Pptx
    }
    public enum sollalix_Flat
    {
        None,
        Bottom,
        Left,
        Top,
        Right,
        New,
        Content,
        DeskTogState,
        DesktopFlat,
        Dialog,
    }

    public enum sollalix_HyperStart
    {
        None,
        Auto, // hyper app connects based on installation address (SOLLALIX server address)
        Prompt // usually intranet app needs prompt to connect
    }

    public enum sollalix_Input
    {
        None,
        TextBox,
        TextReadOnly,
        TextRange,
        ComboBox,
        ComboColor,
        ComboFont,
        CheckBox,
        Password,
        Image,
        Hidden
    }
    public enum sollalix_InterfaceType
    {
        None,
        Control,
        Panel,
        StyleSheet,
        ToolBar
    }
    public enum sollalix_InvokeAction
    {
        None
        , NotFound
        , NotExecuted
        , ActionFalse
        , ActionTrue
        , Error,
    }
    public enum sollalix_JoinType
    {
        None,
        Cross,
        Inner,
        Left,
        Right,
        Full,
    }
    public enum sollalix_Key
    {
        /// <summary>
        /// Values run 0 to 174 with one per name and none shared, so a cast from an int in that
        /// range always lands on a name; Enter keeps its own value 13 apart from Return at 6,
        /// unlike WPF Key, where both are 6.
        /// </summary>
        None = 0,
        Cancel = 1,
        Back = 2,
        Tab = 3,
        LineFeed = 4,
        Clear = 5,
        Return = 6,
        Pause = 7,
        Capital = 8,
        KanaMode = 9,
        JunjaMode = 10,
        FinalMode = 11,
        HanjaMode = 12,
        Enter = 13,
        Escape = 14,
        ImeConvert = 15,
        ImeNonConvert = 16,
        ImeAccept = 17,
        ImeModeChange = 18,
        Space = 19,
        PageDown = 20,
        PageUp = 21,
        Next = 22,
        End = 23,
        Home = 24,
        Left = 25,
        Up = 26,
        Right = 27,
        Down = 28,
        Select = 29,
        Print = 30,
        Execute = 31,
        Snapshot = 32,
        Insert = 33,
        Delete = 34,
        Help = 35,
        D0 = 36,
        D1 = 37,
        D2 = 38,
        D3 = 39,
        D4 = 40,
        D5 = 41,
        D6 = 42,
        D7 = 43,
        D8 = 44,
        D9 = 45,
        A = 46,
        B = 47,
        C = 48,
        D = 49,
        E = 50,
        F = 51,
        G = 52,
        H = 53,
        I = 54,
        J = 55,
        K = 56,
        L = 57,
        M = 58,
        N = 59,
        O = 60,
        P = 61,
        Q = 62,
        R = 63,
        S = 64,
        T = 65,
        U = 66,
        V = 67,
        W = 68,
        X = 69,
        Y = 70,
        Z = 71,
        LWin = 72,
        RWin = 73,
        Apps = 74,
        Sleep = 75,
        NumPad0 = 76,
        NumPad1 = 77,
        NumPad2 = 78,
        NumPad3 = 79,
        NumPad4 = 80,
        NumPad5 = 81,
        NumPad6 = 82,
        NumPad7 = 83,
        NumPad8 = 84,
        NumPad9 = 85,
        Multiply = 86,
        Add = 87,
        Separator = 88,
        Subtract = 89,
        Decimal = 90,
        Divide = 91,
        F1 = 92,
        F2 = 93,
        F3 = 94,
        F4 = 95,
        F5 = 96,
        F6 = 97,
        F7 = 98,
        F8 = 99,
        F9 = 100,
        F10 = 101,
        F11 = 102,
        F12 = 103,
        F13 = 104,
        F14 = 105,
        F15 = 106,
        F16 = 107,
        F17 = 108,
        F18 = 109,
        F19 = 110,
        F20 = 111,
        F21 = 112,
        F22 = 113,
        F23 = 114,
        F24 = 115,
        NumLock = 116,
        Scroll = 117,
        LeftShift = 118,
        RightShift = 119,
        LeftCtrl = 120,
        RightCtrl = 121,
        LeftAlt = 122,
        RightAlt = 123,
        BrowserBack = 124,
        BrowserForward = 125,
        BrowserRefresh = 126,
        BrowserStop = 127,
        BrowserSearch = 128,
        BrowserFavorites = 129,
        BrowserHome = 130,
        VolumeMute = 131,
        VolumeDown = 132,
        VolumeUp = 133,
        MediaNextTrack = 134,
        MediaPreviousTrack = 135,
        MediaStop = 136,
        MediaPlayPause = 137,
        LaunchMail = 138,
        SelectMedia = 139,
        LaunchApplication1 = 140,
        LaunchApplication2 = 141,
        Oem1 = 142,
        OemPlus = 143,
        OemComma = 144,
        OemMinus = 145,
        OemPeriod = 146,
        OemQuestion = 147,
        Oem3 = 148,
        AbntC1 = 149,
        AbntC2 = 150,
        OemOpenBrackets = 151,
        Oem5 = 152,
        Oem6 = 153,
        OemQuotes = 154,
        Oem8 = 155,
        OemBackslash = 156,
        ImeProcessed = 157,
        System = 158,
        OemAttn = 159,
        OemFinish = 160,
        OemCopy = 161,
        DbeSbcsChar = 162,
        OemEnlw = 163,
        OemBackTab = 164,
        DbeNoRoman = 165,
        DbeEnterWordRegisterMode = 166,
        DbeEnterImeConfigureMode = 167,
        EraseEof = 168,
        Play = 169,
        DbeNoCodeInput = 170,
        NoName = 171,
        Pa1 = 172,
        OemClear = 173,
        DeadCharProcessed = 174
    }

    public enum sollalix_LockScene
    {
        None,
        NoLock, // when Form is not editing, lock has no use (and the lock table is cleaned)
        OwnerLock, // detail tables, form filter, and dynamic form filter scenes
        Locked // main data tables must be locked when user is editing data
    }

    public enum sollalix_LoginType
    {
        None,
        HyperAppRepos, // user id and password are stored in the HyperCare 4X Application repository
        Custom, // user must inherit method and create custom login
    }
    public enum sollalix_LoadType
    {
        None,
        Auto, // when the application starts, component is automatically loaded
        Manual, // component is loaded by a command
    }

    public enum sollalix_MarkupLang
    {
        None,
        Avalonia,
        HTML,
        MAUI,
        WPF
    }
    public enum sollalix_MarkupTag
    {
        None,
        Border,
        Control,
        FrameworkElement,
        ScrollViewer,
        Panel,
        StackPanel,
        Grid,
        ComboBox,
        TextBox,
        Label,
        Span,
        Image,
        Style,
        Custom,
        GeometryModel3D,
        MeshGeometry3D,
        PasswordBox
    }
    public enum sollalix_MouseAction
    {
        None,
        LeftClick,
        LeftDblClick,
        RightClick,
        DragDesktop,
        DragFace,
        DragCamera,
        FaceSelect,
    }
    public enum sollalix_NodeType
    {
        None,
        XmlContent,
        XmlFileOpen,
        XmlFileCreate,
        XmlNodeName
    }
    public enum sollalix_Orientation
    {
        None,
        LandScape,
        Portrait,
        Plan
    }
    public enum sollalix_Protocol
    {
        None,
        file,
        sollalix
    }

    public enum sollalix_ProxyType
    {
        /// <summary>
        /// Values are written out and skip 3, so a cast from 3 gives an unnamed value;
        /// default(sollalix_ProxyType) is DirectConnection.
        /// </summary>
        DirectConnection = 0,
        Manual = 1,
        AutoConfiguration = 2,
        AutoDetect = 4,
        System = 5,
    }
    public enum sollalix_Resolution
    { 
        /// <summary>
        /// Auto is first and so takes 0, the value an unset field holds.
        /// </summary>
        Auto, // scaled by smallest Screen (when multiple screens)
        HD, // 1366x768 @ 96
        FullHD, // 1920x1080 @ 144
        Screen, // screen quantity price
        R4K // 3840x2160 @ 144
    }

    public enum sollalix_ShiftType
    {
        None,
        Add,
        Close,
        Start,
        Back,
        Open,
        SollaLixScene,
        Switch
    }

    public enum sollalix_StateAsync
    {
        None,
        Executing,
        Completed,
        Canceled,
        Error
    }

    public enum sollalix_TableSource
    {
        None,
        Connected,
        Shared,
        ContentFile,
    }
    public enum sollalix_Texture
    { 
        /// <summary>
        /// ToString gives the names exactly as written, lower case and underscores included, such
        /// as "image_diffuse".
        /// </summary>
        None,
        Dynamic,
        Static,
        tx2DImageLandData,
        Flat,
        ZCubeTypeXMin,
        Image,
        RawFile,
        image_diffuse,
        image_map,
    }
    public enum sollalix_Update
    {
        None,
        Check, // when the application starts looks for update on the server
        Download,// when application is downloading new version
        Install // when the client procedure is completed (to keep the task file is used)
    }

    public enum sollalix_Valid
    {
        None,
        AutoInc,
        Required,
        InsertOnly,
        UpdateOnly
    }
    public enum sollalix_Visible
    {
        None,
        Hidden,
        Visible,
        FormEdit,
        FormFilter
    }
    public enum sollalix_WebAction
    {
        /// <summary>
        /// Lower-case and Pascal-case names share one enum; Enum.Parse or TryParse without
        /// ignoreCase matches only the written case, so "Login" finds nothing while "login" and
        /// "DbSelect" match.
        /// </summary>
        none,
        client,
        encrypt,
        sendmail,
        version,
        applist,
        filelist,
        filestream,
        login,
        ready,
        session,
        uxform,
        testflow,

        AlterPass,
        DbSchema,
        DbSelect,
        DbExecute,
        DbSave,
        DbTableList,
        ExecuteScalar,
        Exit,
        MoveRow,
    }
}
