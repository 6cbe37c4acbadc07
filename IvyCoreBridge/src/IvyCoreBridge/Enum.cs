/*
 * Declares the enums used by the event-argument classes and the remote-control key codes.
 * ConnectionEventType and KeyboardEventType number their members implicitly from zero in
 * declaration order. RemoteKey pins its first two members and lets each later member follow one by
 * one, so every member's number depends on everything declared above it. Any code that casts these
 * enums to or from int relies on that order staying fixed.
 */
namespace IvyCoreBridge
{
    /// <summary>
    /// Members run from 0 (CONNECT_SUCCESS) to 7 (UNDEFINED). CONNECT_SUCCESS is also
    /// default(ConnectionEventType), so an unset field reads as a success rather than as UNDEFINED.
    /// </summary>
    public enum ConnectionEventType
    {
        CONNECT_SUCCESS,
        CONNECT_FAIL,
        DISCONNECT,
        /// <summary>
        /// The AUTH_ values sit at 3 through 6, after DISCONNECT at 2, and adding a member anywhere
        /// above them renumbers all four.
        /// </summary>
        AUTH_START,
        AUTH_FAIL,
        AUTH_DENY,
        AUTH_FULL,
        UNDEFINED
    }

    /// <summary>
    /// Members run from 0 to 8, and SHOW, at 0, is what an unassigned KeyboardEventType holds.
    /// </summary>
    public enum KeyboardEventType
    {
        SHOW,
        HIDE,
        /// <summary>
        /// The five SET_ members take 2 through 6 in one consecutive run, between the SHOW/HIDE
        /// pair and the TEXT/INPUT_END pair.
        /// </summary>
        SET_SINGLELINE,
        SET_MULTILINE,
        SET_NORMAL,
        SET_NUMERIC,
        SET_PASSWORD,
        /// <summary>
        /// TEXT is 7 and INPUT_END is 8, the highest value.
        /// </summary>
        TEXT,
        INPUT_END
    }

    /// <summary>
    /// The underlying type is the default int, and the trailing comments record the implicit number
    /// each member receives.
    /// </summary>
    public enum RemoteKey
    {
        /// <summary>
        /// Set explicitly to 0 so that default(RemoteKey) and any zero-initialized field read as
        /// this member.
        /// </summary>
        REMOCON_INVALID = 0,     // ---
        /// <summary>
        /// The explicit 1 anchors every later member at one more than the member before it.
        /// Inserting or removing a member shifts all values below it and leaves the trailing
        /// comments out of step.
        /// </summary>
        REMOCON_1 = 1,
        REMOCON_2,       //  2
        REMOCON_3,       //  3
        REMOCON_4,       //  4
        REMOCON_5,       //  5
        REMOCON_6,       //  6
        REMOCON_7,       //  7
        REMOCON_8,       //  8
        REMOCON_9,       //  9
        /// <summary>
        /// The zero key comes after nine, so its value is 10, not 0. REMOCON_5 casts to 5 but
        /// REMOCON_0 casts to 10, so turning a digit key into its digit takes the value modulo 10
        /// (10 % 10 = 0, 5 % 10 = 5).
        /// </summary>
        REMOCON_0,       //  10
        REMOCON_DASH,        //  11
        REMOCON_CHUP,        //  12
        REMOCON_CHDOWN,      //  13
        REMOCON_VOLUP,       //  14
        REMOCON_VOLDOWN,     //  15
        REMOCON_PRECH,       //  16
        REMOCON_ENTER,       //  17
        REMOCON_RETURN,      //  18
        REMOCON_MUTE,        //  19
        REMOCON_TOOLS,       //  20
        REMOCON_MENU,        //  21
        REMOCON_UP,      //  22
        REMOCON_DOWN,        //  23
        REMOCON_LEFT,        //  24
        REMOCON_RIGHT,       //  25
        REMOCON_APP,     //  26
        REMOCON_EXIT,        //  27
        REMOCON_RED,     //  28
        REMOCON_GREEN,       //  29
        REMOCON_BLUE,        //  30
        REMOCON_YELLOW,      //  31
        REMOCON_SOURCE,      //  32
        REMOCON_CHLIST,      //  33
        REMOCON_FAVCH,       //  34
        REMOCON_REW,     //  35
        REMOCON_FF,      //  36
        REMOCON_PLAY,        //  37
        REMOCON_PAUSE,       //  38
        REMOCON_REC,     //  39
        REMOCON_POWER,       //  40
        REMOCON_STOP,        //  41
        REMOCON_INFO,        //  42
        REMOCON_CONTENTS,        //  43
        REMOCON_GUIDE,       //  44
        REMOCON_TV,      //  45
        REMOCON_SOUND_MODE,      //  46
        REMOCON_PICTURE_MODE,        //  47
        REMOCON_PSIZE,       //  48
        REMOCON_MTS,     //  49
        REMOCON_CAPTION,     //  50
        REMOCON_YAHOO,       //  51
        REMOCON_MEDIA,       //  52
        REMOCON_SRS,     //  53
        REMOCON_3D,      //  54
        REMOCON_D,       //  55
        REMOCON_DUAL,        //  56
        REMOCON_AD,      //  57
        REMOCON_HDMI,        //  58
        REMOCON_SLEEP,       //  59
        REMOCON_ESAVING,     //  60
        REMOCON_SUBTITLE,        //  61
        REMOCON_ANTENA,      //  62
        REMOCON_HOTAPPS,     //  63
        REMOCON_INTERACTIVE, //  64
        REMOCON_REWIND_RE,       //  65
        REMOCON_FORWARD_RE,      //  66
        REMOCON_E_MANUAL,        //  67
        REMOCON_SEARCH,      //  68
        /// <summary>
        /// REMOCON_10 through REMOCON_12 (69 to 71) sit far from the single-digit keys, so the
        /// numeric keys do not form one contiguous range.
        /// </summary>
        REMOCON_10,      //  69
        REMOCON_11,      //  70
        REMOCON_12,      //  71
        REMOCON_BS,      //  72
        REMOCON_CS,      //  73
        REMOCON_3DIGIT,      //  74
        REMOCON_QUICK_REPLAY,        //  75
        REMOCON_MHP,     //  76
        REMOCON_TTX,     //  77
        REMOCON_TTX_MIX,     //  78
        REMOCON_TTX_INDEX,       //  79
        REMOCON_TTX_PAGEDOWN,        //  80
        REMOCON_TTX_SUBPAGE,     //  81
        REMOCON_TTX_PAGEUP,      //  82
        REMOCON_TTX_HOLD,        //  83
        REMOCON_TTX_DOUBLESIZE,      //  84
        REMOCON_TTX_STORE,       //  85
        REMOCON_TTX_REVEAL,      //  86
        REMOCON_TTX_FLOFLIST,        //  87
        REMOCON_TTX_CANCEL,      //  88
        /// <summary>
        /// The BD_ members run unbroken from 89 to 171. Non-BD members resume at 172 and BD_
        /// members reappear from 178, so a prefix check cannot be replaced by a single numeric
        /// range test.
        /// </summary>
        REMOCON_BD_EJECT,        //  89
        REMOCON_BD_MENU,     //  90
        REMOCON_BD_INTERNET_TV,      //  91
        REMOCON_BD_TOOLS,        //  92
        REMOCON_BD_INFO,     //  93
        REMOCON_BD_UP,       //  94
        REMOCON_BD_DOWN,     //  95
        REMOCON_BD_LEFT,     //  96
        REMOCON_BD_RIGHT,        //  97
        REMOCON_BD_ENTER,        //  98
        REMOCON_BD_RETURN,       //  99
        REMOCON_BD_EXIT,     //  100
        REMOCON_BD_A,        //  101
        REMOCON_BD_B,        //  102
        REMOCON_BD_C,        //  103
        REMOCON_BD_D,        //  104
        REMOCON_BD_DISCMENU,     //  105
        REMOCON_BD_TITLEMENU,        //  106
        REMOCON_BD_REW,      //  107
        REMOCON_BD_FF,       //  108
        REMOCON_BD_PREV,     //  109
        REMOCON_BD_NEXT,     //  110
        REMOCON_BD_PLAY,     //  111
        REMOCON_BD_STOP,     //  112
        REMOCON_BD_PAUSE,        //  113
        REMOCON_BD_REC,      //  114
        REMOCON_BD_FULLSCREEN,       //  115
        REMOCON_BD_REPEAT,       //  116
        REMOCON_BD_SUBTITLE,     //  117
        REMOCON_BD_AUDIO,        //  118
        REMOCON_BD_BONUSVIEW,        //  119
        REMOCON_BD_POPUPMENU,        //  120
        REMOCON_BD_3D,       //  121
        REMOCON_BD_SEARCH,       //  122
        REMOCON_BD_SEARCH_SUBTITLE,      //  123
        REMOCON_BD_3DAUDIO,      //  124
        REMOCON_BD_NETFLIX,      //  125
        REMOCON_BD_CINEMANOW,        //  126
        /// <summary>
        /// The BD_ digit keys repeat the main pattern: BD_1 is 127 through BD_9 at 135, and BD_0
        /// follows at 136.
        /// </summary>
        REMOCON_BD_1,        //  127
        REMOCON_BD_2,        //  128
        REMOCON_BD_3,        //  129
        REMOCON_BD_4,        //  130
        REMOCON_BD_5,        //  131
        REMOCON_BD_6,        //  132
        REMOCON_BD_7,        //  133
        REMOCON_BD_8,        //  134
        REMOCON_BD_9,        //  135
        REMOCON_BD_0,        //  136
        REMOCON_BD_VOLUP,        //  137
        REMOCON_BD_VOLDOWN,      //  138
        REMOCON_BD_MUTE,     //  139
        REMOCON_BD_FUNCTION,     //  140
        REMOCON_BD_CHUP,     //  141
        REMOCON_BD_CHDOWN,       //  142
        REMOCON_BD_PLII,     //  143
        REMOCON_BD_SFE,      //  144
        REMOCON_BD_SLEEP,        //  145
        REMOCON_BD_DSP,      //  146
        REMOCON_BD_TUNERMEMORY,      //  147
        REMOCON_BD_MO_ST,        //  148
        REMOCON_BD_CHLIST,       //  149
        REMOCON_BD_GUIDE,        //  150
        REMOCON_BD_VSOUND,       //  151
        REMOCON_BD_IPODSYNC,     //  152
        REMOCON_BD_TONE,     //  153
        REMOCON_BD_SDIRECT,      //  154
        REMOCON_BD_AUDIOASSIGN,      //  155
        REMOCON_BD_POWER,        //  156
        REMOCON_BD_TTX,      //  157
        REMOCON_BD_TTX_MIX,      //  158
        REMOCON_BD_TTX_INDEX,        //  159
        REMOCON_BD_TTX_PAGEDOWN,     //  160
        REMOCON_BD_TTX_SUBPAGE,      //  161
        REMOCON_BD_TTX_PAGEUP,       //  162
        REMOCON_BD_TTX_HOLD,     //  163
        REMOCON_BD_TTX_DOUBLESIZE,       //  164
        REMOCON_BD_TTX_STORE,        //  165
        REMOCON_BD_TTX_REVEAL,       //  166
        REMOCON_BD_TTX_FLOFLIST,     //  167
        REMOCON_BD_TTX_CANCEL,       //  168
        REMOCON_BD_VTUNER,       //  169
        REMOCON_BD_NEO6,     //  170
        REMOCON_BD_RECPAUSE,     //  171
        REMOCON_SNS,     //  172
        REMOCON_SETUP,       //  173
        REMOCON_WATCH_TV,        //  174
        REMOCON_DEVICE,      //  175
        REMOCON_HISTORY_BAR,     //  176
        REMOCON_FAMILY_HAB,      //  177
        REMOCON_BD_MICVOL_UP,        //  178
        REMOCON_BD_MICVOL_DOWN,      //  179
        REMOCON_BD_RDS_DISPLAY,      //  180
        REMOCON_BD_RDS_TA,       //  181
        REMOCON_BD_RDS_PTYPLUS,      //  182
        REMOCON_BD_RDS_PTYMINUS,     //  183
        REMOCON_BD_RDS_PTYSEARCH,        //  184
        REMOCON_SMART_NUMBER,        //  185
        REMOCON_BD_PANDORA,      //  186
        REMOCON_BD_DISC2DIGITAL,     //  187
        REMOCON_BD_HMDIIN,       //  188
        REMOCON_BD_KARAOKE,      //  189
        REMOCON_BD_DIMMER,       //  190
        REMOCON_BD_PIP,      //  191
        REMOCON_BD_WWW,      //  192
        REMOCON_BD_SOCIALTV,     //  193
        REMOCON_BD_REPEAT_AB,        //  194
        REMOCON_BD_VUDU,     //  195
        REMOCON_BD_SW_LEVEL,     //  196
        REMOCON_USB_HUB,     //  197
        REMOCON_CAMERA,      //  198
        REMOCON_SMART_DUALVIEW,      //  199
        REMOCON_STATUS,      //  200
        /// <summary>
        /// This is the last member, at 201. Casting any int outside 0 to 201 to RemoteKey still
        /// compiles and yields an unnamed value, for which Enum.IsDefined returns false.
        /// </summary>
        REMOCON_RECOMMEND        //  201
    }
}
