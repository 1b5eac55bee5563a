/*
 * Exposes a flat set of static entry points over FleetAdaptorManager that take raw pointers or
 * plain values and return an int, uint, one-byte bool or nothing. Every method follows one
 * pattern: construct a fresh manager, pass its arguments unchanged to the like-named manager
 * method, and dispose the manager in a finally block. Where the signature returns int but the
 * manager returns bool, the result is mapped to 1 for true and 0 for false. The class keeps no
 * state of its own between calls, because each call creates and releases its own manager.
 * Exceptions are not caught here, so they reach the caller after disposal has run.
 */
using System.Runtime.InteropServices;

internal static class FleetAdaptorFunctions
{
	/// <summary>
	/// A true result from the manager becomes 1 and false becomes 0. The pointer is not read,
	/// checked or copied here; the manager method alone decides what pText must hold.
	/// </summary>
	internal static unsafe int GetText(sbyte* pText)
	{
		// Starting at null lets the finally block tell a constructor that threw, which leaves
		// nothing to dispose, apart from a manager that was built and must be released.
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.GetText(pText) ? 1 : 0;
		}
		finally
		{
			// This runs on both the normal return and the exception path. The null-conditional
			// skips Dispose only when construction failed, so a throwing constructor does not turn
			// into a NullReferenceException that hides the first error.
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// This uses the same bool-to-1/0 mapping as GetText, with its single pointer forwarded as is.
	/// </summary>
	internal static unsafe int GetDictionaryPath(sbyte* pText)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.GetDictionaryPath(pText) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// KoujiInfo, VersionInfo and GuideInfo each forward one pathData pointer and return 1 only
	/// when the manager reports true.
	/// </summary>
	internal static unsafe int KoujiInfo(sbyte* pathData)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.KoujiInfo(pathData) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	internal static unsafe int VersionInfo(sbyte* pathData)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.VersionInfo(pathData) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	internal static unsafe int GuideInfo(sbyte* pathData)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.GuideInfo(pathData) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// Both pointers go through in their declared order, so swapping pathData and pathRefer here
	/// would silently swap them in the manager call too.
	/// </summary>
	internal static unsafe int GetKoujiInfo(sbyte* pathData, sbyte* pathRefer)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.GetKoujiInfo(pathData, pathRefer) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// pGUID is forwarded untouched next to pathData; nothing here reads or sizes it before or
	/// after the call.
	/// </summary>
	internal static unsafe int GetKoujiGUID(sbyte* pathData, sbyte* pGUID)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.GetKoujiGUID(pathData, pGUID) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// This has the same parameter list as GetKoujiInfo but calls the Set method, so callers tell
	/// the two apart only by entry point, not by signature.
	/// </summary>
	internal static unsafe int SetKoujiInfo(sbyte* pathData, sbyte* pathRefer)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.SetKoujiInfo(pathData, pathRefer) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	internal static unsafe int GetGuideInfo(sbyte* pathData, sbyte* pathRefer)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.GetGuideInfo(pathData, pathRefer) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// This is one of the few wrappers that takes only pathRefer, with no pathData argument.
	/// </summary>
	internal static unsafe int GetContractorInfo(sbyte* pathRefer)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.GetContractorInfo(pathRefer) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// The pair is forwarded in the order pathData, pathRefer, and the bool becomes 1 or 0.
	/// </summary>
	internal static unsafe int GetBunruiAll(sbyte* pathData, sbyte* pathRefer)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.GetBunruiAll(pathData, pathRefer) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// Three pointers are passed on in the exact order pathData, pathSelf, pathRefer; the manager
	/// method's parameter order must match this one.
	/// </summary>
	internal static unsafe int GetBunruiCompare(sbyte* pathData, sbyte* pathSelf, sbyte* pathRefer)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.GetBunruiCompare(pathData, pathSelf, pathRefer) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// A false result from the manager gives 0; any exception from it is not turned into 0 but
	/// reaches the caller after Dispose.
	/// </summary>
	internal static unsafe int CreateKoujiFolder(sbyte* pathRoot, sbyte* pathName, sbyte* pKouji)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.CreateKoujiFolder(pathRoot, pathName, pKouji) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// All eight arguments are pointers and come in pairs, each value followed by its _DLAS
	/// counterpart: server name, protocol and port. Nothing is dereferenced here, so null or short
	/// buffers reach the manager unchanged.
	/// </summary>
	internal static unsafe int GetProtectTarget(sbyte* name, uint* target, sbyte* pServerName, sbyte* pServerName_DLAS, uint* protocol, uint* protocol_DLAS, ushort* portNo, ushort* portNo_DLAS)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.GetProtectTarget(name, target, pServerName, pServerName_DLAS, protocol, protocol_DLAS, portNo, portNo_DLAS) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// The signature is identical to GetProtectTarget, and every pointer is passed through in the
	/// same paired order.
	/// </summary>
	internal static unsafe int SetProtectTarget(sbyte* name, uint* target, sbyte* pServerName, sbyte* pServerName_DLAS, uint* protocol, uint* protocol_DLAS, ushort* portNo, ushort* portNo_DLAS)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.SetProtectTarget(name, target, pServerName, pServerName_DLAS, protocol, protocol_DLAS, portNo, portNo_DLAS) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// Unlike the Get and Set pair, this passes target, protocols and ports by value rather than
	/// through pointers; only the names stay pointers.
	/// </summary>
	internal static unsafe int UpProtectTarget(sbyte* name, uint target, sbyte* serverName, sbyte* serverName_DLAS, uint protocol, uint protocol_DLAS, ushort portNo, ushort portNo_DLAS)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.UpProtectTarget(name, target, serverName, serverName_DLAS, protocol, protocol_DLAS, portNo, portNo_DLAS) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// This returns void, so the caller gets no success flag; an exception is the only failure it
	/// can see.
	/// </summary>
	internal static void CreateFleetRegistory()
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			fleetAdaptorManager.CreateFleetRegistory();
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// These parameterless checks each return 1 when the manager reports true and 0 otherwise, and
	/// each builds and disposes its own manager.
	/// </summary>
	internal static int CanUseDlas()
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.CanUseDlas() ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	internal static int CanUseSns()
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.CanUseSns() ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	internal static int CanUseJsp()
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.CanUseJsp() ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// Both the IsTakeLocalData and IsTakingData checks forward a single path pointer and map the
	/// result to 1 or 0.
	/// </summary>
	internal static unsafe int IsTakeLocalData(sbyte* path)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.IsTakeLocalData(path) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	internal static unsafe int IsTakingData(sbyte* path)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.IsTakingData(path) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// The U1 attribute declares bAllowDuplication as a one-byte boolean at the interop boundary;
	/// the value is then passed to the manager as an ordinary bool.
	/// </summary>
	internal static unsafe int ImportIntegral(sbyte* pathBunrui, sbyte* pathData, [MarshalAs(UnmanagedType.U1)] bool bAllowDuplication)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.ImportIntegral(pathBunrui, pathData, bAllowDuplication) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// The manager is always called with true here, so this entry point gives the caller no way to
	/// pass false.
	/// </summary>
	internal static void LoginMusashiTV()
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			fleetAdaptorManager.LoginMusashiTV(true);
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// path and userInfo are forwarded in order, and the bool result becomes 1 or 0.
	/// </summary>
	internal static unsafe int OptionsInformation(sbyte* path, sbyte* userInfo)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.OptionsInformation(path, userInfo) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// The manager's int result is returned as is, not reduced to 1 or 0, so callers may see other
	/// values and must read them by the manager's own convention.
	/// </summary>
	internal static unsafe int OpenApplication(sbyte* path)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.OpenApplication(path);
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// These two parameterless calls map a true result to 1 and false to 0.
	/// </summary>
	internal static int BootProtectMessege()
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.BootProtectMessege() ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	internal static int ReturnWarningMessage()
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.ReturnWarningMessage() ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// Like the other dialog wrappers, this returns only a 1 or 0 status.
	/// </summary>
	internal static unsafe int OpenDekiKikakuNameDialog(sbyte* pathData)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.OpenDekiKikakuNameDialog(pathData) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// appFolder is the only argument and is forwarded unchanged.
	/// </summary>
	internal static unsafe int OpenAppGroupSettingDialog(sbyte* appFolder)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.OpenAppGroupSettingDialog(appFolder) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// appFolder and fileName are passed in that order.
	/// </summary>
	internal static unsafe int OpenAppGroupMoveDialog(sbyte* appFolder, sbyte* fileName)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.OpenAppGroupMoveDialog(appFolder, fileName) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// groupNames is an array of string pointers whose length the caller gives in groupNameNum.
	/// This wrapper checks neither the count nor the entries, so the manager depends on the two
	/// agreeing.
	/// </summary>
	internal static unsafe int MoveAppGroup(sbyte* appFolder, sbyte** groupNames, int groupNameNum, sbyte* fileName)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.MoveAppGroup(appFolder, groupNames, groupNameNum, fileName) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// A true result from the manager gives 1; there is no separate error code beyond 0.
	/// </summary>
	internal static unsafe int IsUsedAppGroupFile(sbyte* appFolder)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.IsUsedAppGroupFile(appFolder) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// The source pointer pathS comes before the destination pathD, and the same order holds in the
	/// sized variant below.
	/// </summary>
	internal static unsafe int CreateJepgFromSVG(sbyte* pathS, sbyte* pathD)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.CreateJepgFromSVG(pathS, pathD) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// Height comes before width in both this signature and the manager call, so a caller that
	/// swaps them gets a swapped image size and no error.
	/// </summary>
	internal static unsafe int CreateJepgFromSVG_Size(sbyte* pathS, sbyte* pathD, ushort height, ushort width)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.CreateJepgFromSVG_Size(pathS, pathD, height, width) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// The SVG path is forwarded first and the HTML path second.
	/// </summary>
	internal static unsafe int SVGtoHTML(sbyte* SvgPath, sbyte* HtmPath)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.SVGtoHTML(SvgPath, HtmPath) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// This differs from SVGtoHTML only in the extra progFolder pointer, which is passed as the
	/// third argument.
	/// </summary>
	internal static unsafe int SVGtoHTML2(sbyte* SvgPath, sbyte* HtmPath, sbyte* progFolder)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.SVGtoHTML2(SvgPath, HtmPath, progFolder) ? 1 : 0;
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// This and the login-check wrapper below return void, so any result from the manager is
	/// dropped.
	/// </summary>
	internal static void CimphonyViewSite()
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			fleetAdaptorManager.CimphonyViewSite();
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	internal static void CimphonyCheckLogin()
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			fleetAdaptorManager.CimphonyCheckLogin();
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// The manager's uint is returned unchanged with no 0/1 mapping. isEdit and isRefer are bool
	/// pointers passed straight through, and this code neither reads nor sets them.
	/// </summary>
	internal static unsafe uint CimphonySelectConstruction(bool* isEdit, bool* isRefer)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.CimphonySelectConstruction(isEdit, isRefer);
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// constructId and type are passed by value and dataId by pointer; the uint result comes back
	/// unmodified.
	/// </summary>
	internal static unsafe uint CimphonySelectDataInConstruction(uint constructId, uint* dataId, byte type)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.CimphonySelectDataInConstruction(constructId, dataId, type);
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// The U1 return attribute declares this bool as one byte at the interop boundary, and the same
	/// holds for every bool-returning wrapper below.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CimphonyUpload(uint constructId, sbyte* path)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.CimphonyUpload(constructId, path);
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// The manager's bool is returned directly, not as an int 1 or 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CimphonyDownload(uint constructId, sbyte* path)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.CimphonyDownload(constructId, path);
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// constructId and cadBoxId are forwarded by value, ahead of the path pointer.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CimphonyDownloadCad(uint constructId, uint cadBoxId, sbyte* path)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.CimphonyDownloadCad(constructId, cadBoxId, path);
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// The parameter order is constructId, then the box id, then path, matching the manager call.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CimphonyDownloadOudan(uint constructId, uint simpleOhdanBoxId, sbyte* path)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.CimphonyDownloadOudan(constructId, simpleOhdanBoxId, path);
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// This takes only a path pointer and returns the manager's bool as is.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CimphonyUploadToInfoShareSysForm_NEC(sbyte* path)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.CimphonyUploadToInfoShareSysForm_NEC(path);
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// This takes no input and gives back the manager's bool unchanged.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool SnapChamber_IsValidServerInfo()
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.SnapChamber_IsValidServerInfo();
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// isCenterParent is declared as a one-byte boolean at the interop boundary and passed on; the
	/// void return leaves the caller with no status.
	/// </summary>
	internal static void SnapChamber_SetServer([MarshalAs(UnmanagedType.U1)] bool isCenterParent)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			fleetAdaptorManager.SnapChamber_SetServer(isCenterParent);
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// pAry and num are passed as raw pointers next to type; this wrapper neither allocates nor
	/// reads what they point to.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SnapChamber_GetFolders(int type, sbyte** pAry, int* num)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.SnapChamber_GetFolders(type, pAry, num);
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// This has the same shape as SnapChamber_GetFolders: type by value, then the pointer pair
	/// forwarded untouched.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SnapChamber_GetFiles(int type, sbyte** pAry, int* num)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.SnapChamber_GetFiles(type, pAry, num);
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// dstSubFolder comes before srcFolder, so the destination precedes the source, the reverse of
	/// the image-conversion wrappers.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SnapChamber_UploadFolder(int type, sbyte* dstSubFolder, sbyte* srcFolder)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.SnapChamber_UploadFolder(type, dstSubFolder, srcFolder);
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}

	/// <summary>
	/// The order is type, dstSubFolder, then srcFileName, and the manager's bool is returned
	/// unchanged.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SnapChamber_IsExistFiles(int type, sbyte* dstSubFolder, sbyte* srcFileName)
	{
		FleetAdaptorManager fleetAdaptorManager = null;
		try
		{
			fleetAdaptorManager = new FleetAdaptorManager();
			return fleetAdaptorManager.SnapChamber_IsExistFiles(type, dstSubFolder, srcFileName);
		}
		finally
		{
			fleetAdaptorManager?.Dispose();
		}
	}
}
