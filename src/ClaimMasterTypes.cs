// The program's own native classes. Module1 reaches them only through pointers and byte offsets
// into blocks from the native heap, so each is an empty struct here.
internal struct CBillFile { }
internal struct Segment { }
internal struct CCfgInsDefault { }
internal struct CEditCfg { }
internal struct EditInsDefaults { }
internal struct CEditPay { }
internal struct CEditFlexGrid { }
internal struct CTransmitConnection { }
internal struct CLogon { }
internal struct CCellEdit { }
internal struct CAboutClaimMaster { }
internal struct CNewParameterName { }
internal struct CProcessConfirmation { }
internal struct CProcessResult { }
internal struct ResetTranID { }
internal struct CSelectFolderDialog { }
internal struct CClaimMasterApp { }
internal struct CClaimMasterDoc { }
internal struct CClaimMasterView { }
internal struct CMainFrame { }
internal struct NL_CLytecSqlHandler { }
internal struct NoNpiTable { }
internal struct TaxIdTable { }

namespace ConfigPractice
{
    internal struct CPractice { }
}

/// <summary>
/// The menu commands and command groups that SetMenuItemState switches on.
/// </summary>
internal enum MENU_ITEM
{
    eTransmitMenu,
    eReceiveMenu,
    eEditeSetupMenu,
    eGenerateRemitMenu,
    eWorkWithSbybMenu,
    eTransmitFileMenu,
    eTransmit2Menu,
    eTransmitQueueMenu,
    eTransmitQueueSettingsMenu,
    eTransmitLastBitMenu,
    eDlgBoxMenu,
    eReceiveQueryMenu,
    eReceivePrintMenu,
    eReceiveRemitMenu,
    eReceiveFileMenu,
    eReceivePartBMenu,
    eReceiveSbybMenu,
    eReceiveEobPrintMenu,
    eReceiveEobFaxMenu,
    eReceiveEobEraseMenu,
    eEnableDlgBoxMenu,
    eDisableAllMenu,
    eEnableTransmitMenu,
    eDisableTransmitMenu,
    eAllReceiveMenu,
    eAllTransmitMenu,
    eWorkWithFileMenu
}

/// <summary>
/// The value stored in a menu command's slot: 0 disabled, 1 enabled.
/// </summary>
internal enum MENU_ITEM_CHOICE
{
    eMenuDisable = 0,
    eMenuEnable = 1
}
