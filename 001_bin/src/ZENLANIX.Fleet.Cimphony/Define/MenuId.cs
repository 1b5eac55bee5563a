namespace ZENLANIX.Fleet.Cimphony.Define
{
	/// <summary>
	/// CIMPHONYのメニューID
	/// </summary>
	public enum MenuId : uint
	{
		/// <summary>工事写真</summary>
		ConstructPhoto = Service.MenuPhoto,
		/// <summary>工事書類</summary>
		ConstructDocument = Service.MenuDocument,
		/// <summary>工事図面</summary>
		ConstructCad = Service.MenuDrawing,
		/// <summary>土工管理（縦断・横断・簡易出来高）</summary>
		Civil = Service.MenuSurvey,
		/// <summary>出来形（線形・TS）</summary>
		ConstructFieldData = Service.MenuAlignment,
		/// <summary>杭打ち</summary>
		PileImplementation = Service.MenuPile,
	}
}
