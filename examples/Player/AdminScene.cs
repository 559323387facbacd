// Host example: the admin tool's scene — AdminAppUiController with the catalog list (item prefab with AdminItem),
// news text and type fields, version field, and its buttons (load, itemsButton, newsButton, versionButton).
using UnityEngine;

public static partial class Scenes
{
	static partial void Admin()
	{
		var root = new GameObject("Canvas");
		root.SetActive(false);
		var admin = Kit.Obj("Admin", root.transform, typeof(AdminAppUiController)).GetComponent<AdminAppUiController>();
		var item = Kit.Wire(Kit.Prefab("item", typeof(AdminItem), typeof(AdminItemName)).GetComponent<AdminItem>());
		item.itemName.onEndEdit.AddPersistentListener(item, "ValueChange");
		item.price.onEndEdit.AddPersistentListener(item, "ValueChange");
		admin.itemPrefab = item.gameObject;
		Kit.Wire(admin);
		Kit.Button("load", root.transform, admin, "LoadItems");
		admin.itemsButton.onClick.AddPersistentListener(admin, "ChangeItems");
		admin.newsButton.onClick.AddPersistentListener(admin, "SendNews");
		admin.versionButton.onClick.AddPersistentListener(admin, "ChangeVersion");
		admin.newsButton.interactable = admin.versionButton.interactable = false;
		Kit.Input("newsText", root.transform).onValueChanged.AddPersistentListener(admin, "set_newsText");
		Kit.Input("newsType", root.transform).onValueChanged.AddListener(v => admin.newsType = int.TryParse(v, out int t) ? t : -1);
		Kit.Input("version", root.transform).onValueChanged.AddPersistentListener(admin, "set_version");
		root.SetActive(true);
	}
}

// Names each loaded item after its id ("item5"), so a console command can pick it: type Canvas/Admin/content/item5/price 150
class AdminItemName : MonoBehaviour
{
	void Start() { name = "item" + GetComponent<AdminItem>().id.text.Replace("ID ", ""); }
}
