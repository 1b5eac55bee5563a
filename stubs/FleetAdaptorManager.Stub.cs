// Stand-in: these members of FleetAdaptorManager reach parts of the EX-TREND 武蔵 Fleet program
// (construction info, dictionaries, guides, classification, licence protection, app groups,
// Musashi TV, ...) that are not in this source and that nothing here describes.
// They write nothing and answer failure (false or 0); the licence checks refuse.
#pragma warning disable IDE0060

internal partial class FleetAdaptorManager
{
	public unsafe bool GetText(sbyte* pText) { return false; }
	public unsafe bool GetDictionaryPath(sbyte* pText) { return false; }
	public unsafe bool KoujiInfo(sbyte* pathData) { return false; }
	public unsafe bool VersionInfo(sbyte* pathData) { return false; }
	public unsafe bool GuideInfo(sbyte* pathData) { return false; }
	public unsafe bool GetKoujiInfo(sbyte* pathData, sbyte* pathRefer) { return false; }
	public unsafe bool GetKoujiGUID(sbyte* pathData, sbyte* pGUID) { return false; }
	public unsafe bool SetKoujiInfo(sbyte* pathData, sbyte* pathRefer) { return false; }
	public unsafe bool GetGuideInfo(sbyte* pathData, sbyte* pathRefer) { return false; }
	public unsafe bool GetContractorInfo(sbyte* pathRefer) { return false; }
	public unsafe bool GetBunruiAll(sbyte* pathData, sbyte* pathRefer) { return false; }
	public unsafe bool GetBunruiCompare(sbyte* pathData, sbyte* pathSelf, sbyte* pathRefer) { return false; }
	public unsafe bool CreateKoujiFolder(sbyte* pathRoot, sbyte* pathName, sbyte* pKouji) { return false; }

	// licence protection: always refused
	public unsafe bool GetProtectTarget(sbyte* name, uint* target, sbyte* pServerName, sbyte* pServerName_DLAS, uint* protocol, uint* protocol_DLAS, ushort* portNo, ushort* portNo_DLAS) { return false; }
	public unsafe bool SetProtectTarget(sbyte* name, uint* target, sbyte* pServerName, sbyte* pServerName_DLAS, uint* protocol, uint* protocol_DLAS, ushort* portNo, ushort* portNo_DLAS) { return false; }
	public unsafe bool UpProtectTarget(sbyte* name, uint target, sbyte* serverName, sbyte* serverName_DLAS, uint protocol, uint protocol_DLAS, ushort portNo, ushort portNo_DLAS) { return false; }
	public bool CanUseDlas() { return false; }
	public bool CanUseSns() { return false; }
	public bool CanUseJsp() { return false; }
	public bool BootProtectMessege() { return false; }

	public void CreateFleetRegistory() { }
	public unsafe bool IsTakeLocalData(sbyte* path) { return false; }
	public unsafe bool IsTakingData(sbyte* path) { return false; }
	public unsafe bool ImportIntegral(sbyte* pathBunrui, sbyte* pathData, bool bAllowDuplication) { return false; }
	public void LoginMusashiTV(bool isShow) { }
	public unsafe bool OptionsInformation(sbyte* path, sbyte* userInfo) { return false; }
	public unsafe int OpenApplication(sbyte* path) { return 0; }
	public bool ReturnWarningMessage() { return false; }
	public unsafe bool OpenDekiKikakuNameDialog(sbyte* pathData) { return false; }
	public unsafe bool OpenAppGroupSettingDialog(sbyte* appFolder) { return false; }
	public unsafe bool OpenAppGroupMoveDialog(sbyte* appFolder, sbyte* fileName) { return false; }
	public unsafe bool MoveAppGroup(sbyte* appFolder, sbyte** groupNames, int groupNameNum, sbyte* fileName) { return false; }
	public unsafe bool IsUsedAppGroupFile(sbyte* appFolder) { return false; }
	public unsafe bool SVGtoHTML2(sbyte* SvgPath, sbyte* HtmPath, sbyte* progFolder) { return false; }
}
