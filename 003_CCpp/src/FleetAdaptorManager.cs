/*
 * Takes calls from the CAD host, turns its raw pointers into .NET values and hands them to
 * CimphonyServices, SnapChamberService or the Svg library, writing out-values back through the
 * host's pointers. Strings arrive as null-terminated ANSI bytes decoded by AnsiString, and name
 * lists go back through CopyNames into buffers the host allocated. The SVG methods let exceptions
 * from file access or rendering pass to the caller.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Svg;
using ZENLANIX.Fleet.Cimphony;
using ZENLANIX.Fleet.SnapChamber;

/// <summary>
/// CADホストからの呼び出しを各サービスへ渡す
/// </summary>
internal partial class FleetAdaptorManager : IDisposable
{
	public void Dispose()
	{
	}

	/// <summary>
	/// ホストから渡されたANSI文字列
	/// </summary>
	private static unsafe string AnsiString(sbyte* text)
	{
		// new string(sbyte*) reads up to the first zero byte and decodes with the system ANSI code
		// page; a null pointer gives null.
		return text == null ? null : new string(text);
	}

	/// <summary>
	/// 名前の一覧をホストのバッファへNUL終端のANSI文字列で書き込む
	/// </summary>
	private static unsafe void CopyNames(string[] names, int count, sbyte** pAry, int* num)
	{
		// The host must supply at least count buffer pointers, each with room for the encoded
		// bytes plus one terminator, since nothing here checks sizes: ab needs 3 bytes. A
		// character that encodes to several bytes makes the needed size larger than
		// names[i].Length.
		for (int i = 0; i < count; i++)
		{
			byte[] bytes = Encoding.Default.GetBytes(names[i]);
			for (int j = 0; j < bytes.Length; j++)
			{
				pAry[i][j] = (sbyte)bytes[j];
			}
			pAry[i][bytes.Length] = 0;
		}
		*num = count;
	}

	#region CIMPHONY

	public void CimphonyViewSite()
	{
		CimphonyServices.ViewSite();
	}

	public void CimphonyCheckLogin()
	{
		CimphonyServices.CheckLogin();
	}

	public unsafe uint CimphonySelectConstruction(bool* isEdit, bool* isRefer)
	{
		// The flags are copied in, passed by ref and copied back, so the host sees whatever
		// SelectConstruction changed.
		bool edit = *isEdit;
		bool refer = *isRefer;
		uint constructId = CimphonyServices.SelectConstruction(ref edit, ref refer);
		*isEdit = edit;
		*isRefer = refer;
		return constructId;
	}

	public unsafe uint CimphonySelectDataInConstruction(uint constructId, uint* dataId, byte type)
	{
		uint id = *dataId;
		// The host's byte is cast straight to EnumDataType, so it must equal the number of the
		// wanted member.
		uint result = CimphonyServices.SelectDataInConstruction(constructId, ref id, (EnumDataType)type);
		*dataId = id;
		return result;
	}

	public unsafe bool CimphonyUpload(uint constructId, sbyte* path)
	{
		return CimphonyServices.UploadData(constructId, AnsiString(path));
	}

	public unsafe bool CimphonyDownload(uint constructId, sbyte* path)
	{
		return CimphonyServices.DownloadData(constructId, AnsiString(path));
	}

	public unsafe bool CimphonyDownloadCad(uint constructId, uint cadBoxId, sbyte* path)
	{
		return CimphonyServices.DownloadDataCadRelative(constructId, cadBoxId, AnsiString(path));
	}

	public unsafe bool CimphonyDownloadOudan(uint constructId, uint simpleOhdanBoxId, sbyte* path)
	{
		return CimphonyServices.DownloadDataSimpleOhdan(constructId, simpleOhdanBoxId, AnsiString(path));
	}

	public unsafe bool CimphonyUploadToInfoShareSysForm_NEC(sbyte* path)
	{
		return CimphonyServices.UploadToInfoShareSysForm_NEC(AnsiString(path));
	}

	#endregion

	#region SnapChamber

	public bool SnapChamber_IsValidServerInfo()
	{
		return SnapChamberService.IsValidServerInfo();
	}

	public void SnapChamber_SetServer(bool isCenterParent)
	{
		SnapChamberService.SetServer(isCenterParent);
	}

	public unsafe bool SnapChamber_GetFolders(int type, sbyte** pAry, int* num)
	{
		string[] folders = null;
		int count = 0;
		// On failure neither the host's buffers nor *num are written.
		if (SnapChamberService.GetFolders(type, ref folders, ref count) == false)
		{
			return false;
		}
		CopyNames(folders, count, pAry, num);
		return true;
	}

	public unsafe bool SnapChamber_GetFiles(int type, sbyte** pAry, int* num)
	{
		string[] files = null;
		int count = 0;
		if (SnapChamberService.GetFiles(type, ref files, ref count) == false)
		{
			return false;
		}
		CopyNames(files, count, pAry, num);
		return true;
	}

	public unsafe bool SnapChamber_UploadFolder(int type, sbyte* dstSubFolder, sbyte* srcFolder)
	{
		return SnapChamberService.UploadFolder(type, AnsiString(dstSubFolder), AnsiString(srcFolder));
	}

	public unsafe bool SnapChamber_IsExistFiles(int type, sbyte* dstSubFolder, sbyte* srcFileName)
	{
		return SnapChamberService.IsExistFiles(type, AnsiString(dstSubFolder), AnsiString(srcFileName));
	}

	#endregion

	#region SVG

	public unsafe bool CreateJepgFromSVG(sbyte* pathS, sbyte* pathD)
	{
		SvgDocument document = SvgDocument.Open(AnsiString(pathS));
		return SaveJpeg(document.Draw(), AnsiString(pathD));
	}

	public unsafe bool CreateJepgFromSVG_Size(sbyte* pathS, sbyte* pathD, ushort height, ushort width)
	{
		SvgDocument document = SvgDocument.Open(AnsiString(pathS));
		// height and width arrive in that order, but Draw takes width first.
		return SaveJpeg(document.Draw(width, height), AnsiString(pathD));
	}

	/// <summary>
	/// 白地に描いてJPEGで保存する（JPEGは透過を持たない）
	/// </summary>
	private static bool SaveJpeg(Bitmap image, string path)
	{
		// A render that gives no bitmap returns false without creating the output file.
		if (image == null)
		{
			return false;
		}
		using (image)
		using (var jpeg = new Bitmap(image.Width, image.Height))
		{
			using (Graphics graphics = Graphics.FromImage(jpeg))
			{
				// White is painted first so areas left transparent by the render come out white in
				// the JPEG.
				graphics.Clear(Color.White);
				graphics.DrawImage(image, 0, 0, image.Width, image.Height);
			}
			jpeg.Save(path, ImageFormat.Jpeg);
		}
		return true;
	}

	public unsafe bool SVGtoHTML(sbyte* SvgPath, sbyte* HtmPath)
	{
		string svg = File.ReadAllText(AnsiString(SvgPath));
		// Everything before the first case-sensitive <svg, such as an XML declaration or DOCTYPE,
		// is dropped so the element can sit inside the HTML body; with no <svg the method returns
		// false and writes nothing.
		int start = svg.IndexOf("<svg", StringComparison.Ordinal);
		if (start < 0)
		{
			return false;
		}
		// The title is the SVG file name without extension, A1 for plan\A1.svg, and the file is
		// written as UTF-8 without a byte order mark to match the meta charset.
		File.WriteAllText(AnsiString(HtmPath),
			"<!DOCTYPE html>\n<html>\n<head><meta charset=\"utf-8\"><title>" + Path.GetFileNameWithoutExtension(AnsiString(SvgPath)) + "</title></head>\n<body>\n" + svg.Substring(start) + "\n</body>\n</html>\n",
			new UTF8Encoding(false));
		return true;
	}

	#endregion
}
