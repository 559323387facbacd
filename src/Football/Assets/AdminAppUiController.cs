/*
 * Admin tool screen that loads the item catalogue from a local JSON file, builds one AdminItem row
 * per entry under `content`, and sends item, price and news changes to the server. `LoadItems`
 * gives each row a back-reference to this controller as `adminUI`, and rows are queued with
 * `AddItemToSendList`. `ChangeItems` and `SendNews` build a relative query path and hand it to the
 * `Send` coroutine. `Send` prefixes `SingInManager.url`, performs the request through WWW and logs
 * the parsed success flag. The `version`, `newsType` and `newsText` setters validate their input
 * and enable or disable the matching buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class AdminAppUiController : MonoBehaviour
{
    /// <summary>
    /// Shape of the catalogue JSON: JsonUtility fills the public `wears` list from the file's
    /// `wears` array.
    /// </summary>
    [Serializable]
    public class Items
    {
        private static int listSize;
        public List<ShopController.Wear> wears = new List<ShopController.Wear>(listSize);
        public Items(int size) { listSize = size; }
    }

    private string _newsText;
    private int _version;

    private int _newstype = 1;

    /// <summary>
    /// Accepts only positive integers. For example, "3" stores 3 and enables the button, while "0",
    /// "-2" or "abc" keep the previous number and disable it. The getter returns the last accepted
    /// number as text, which starts as "0".
    /// </summary>
    public string version
    {
        get
        {
            return _version.ToString();
        }
        set
        {
            if (int.TryParse(value, out int number))
            {
                _version = number > 0 ? number : _version; versionButton.interactable = number > 0 ? true : false;
            }
            else
            {
                versionButton.interactable = false;
            }
        }
    }

    /// <summary>
    /// Any value is stored, including a negative one, but the news button is enabled only when the
    /// type is at least 0 and `newsText` is non-empty.
    /// </summary>
    public int newsType
    {
        get
        {
            return _newstype;
        }
        set
        {
            _newstype = value;
            if (value >= 0 && !String.IsNullOrEmpty(newsText) && newsText.Length > 0)
            {
                newsButton.interactable = true;
            }
            else
            {
                newsButton.interactable = false;
            }
        }
    }

    public string newsText
    {
        get
        {
            return _newsText;
        }
        // The check uses the type stored before this call. The value must not be null, because
        // `Length` is read before `_newsText` is assigned.
        set
        {
            if (_newstype >= 0 && value.Length > 0)
            {
                newsButton.interactable = true;
            }
            else
            {
                newsButton.interactable = false;
            }
            _newsText = value;
        }
    }

    /// <summary>
    /// Every row created by `LoadItems`, in catalogue order.
    /// </summary>
    public List<AdminItem> items;

    public RectTransform content;

    public GameObject itemPrefab;

    public List<AdminItem> itemsToSend;

    public Button newsButton;
    public Button itemsButton;
    public Button versionButton;

    public string dataPath = "C:/work/football/source/Balls with the Bolt/Builds/Ball_Data/Data.json"; // каталог предметов на машине, где запущен инструмент

    [ContextMenu("Load")]
    void LoadWears()
    {

        LoadItems();
    }

    /// <summary>
    /// Matches by reference, so a row that is already queued is not added a second time.
    /// </summary>
    public void AddItemToSendList(AdminItem item)
    {
        if (itemsToSend.Find(itm => itm == item) == null)
            itemsToSend.Add(item);
    }

    /// <summary>
    /// Each call instantiates a full new set of rows and appends them to `items`, without removing
    /// rows from earlier calls. `File.ReadAllText` throws if the file at `dataPath` does not exist.
    /// </summary>
    public void LoadItems()
    {
        Items response = JsonUtility.FromJson<Items>(File.ReadAllText(dataPath));
        foreach (ShopController.Wear wr in response.wears)
        {
            GameObject go = Instantiate(itemPrefab, content);
            // Forces unit local scale once the row is parented under `content`.
            go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            go.GetComponent<AdminItem>().itemName.text = wr.label_ru;
            go.GetComponent<AdminItem>().price.text = wr.price.ToString();
            // The "ID " prefix is stripped again by `ChangeItems` before the id is sent.
            go.GetComponent<AdminItem>().id.text = "ID " + wr.id.ToString();
            go.GetComponent<AdminItem>().adminUI = this;

            items.Add(go.GetComponent<AdminItem>());

        }
    }

    /// <summary>
    /// Builds one "id,name,price;" group per queued row and escapes each field separately, so
    /// commas or semicolons typed into a field cannot break the separators. For example, "ID 7",
    /// "Red Boots" and "150" become "7,Red%20Boots,150;". When the queue is empty, no request is
    /// made.
    /// </summary>
    public void ChangeItems()
    {
        if (itemsToSend.Count > 0)
        {
            string send = "change_items?items=";
            foreach (AdminItem item in itemsToSend)
            {
                try
                {
                    // The whole group is built before `+=` runs, so a row that throws adds nothing
                    // and the remaining rows are still sent.
                    send += Uri.EscapeDataString(item.id.text.Replace("ID ", String.Empty)) + "," + Uri.EscapeDataString(item.itemName.text) + "," + Uri.EscapeDataString(item.price.text) + ";";
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
            }
            StartCoroutine(Send(send));
        }
    }

    public void ChangeVersion()
    {
        try
        {
            string send = version;
            Debug.Log(send);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// For example, type 1 with the text "Hi all" sends "add_news?type=1&amp;text=Hi%20all". A null
    /// text throws, which is caught and logged, so no request starts.
    /// </summary>
    public void SendNews()
    {
        try
        {
            string send = "add_news?type=" + newsType.ToString() + "&text=" + Uri.EscapeDataString(newsText.ToString());
            StartCoroutine(Send(send));
            Debug.Log(send);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// `message` must be a relative path without a leading slash, because a "/" is inserted after
    /// the base URL. An empty body is skipped, and a body that fails to parse is only logged. The
    /// WWW object is disposed in either case.
    /// </summary>
    IEnumerator Send(string message)
    {
        message = SingInManager.url + "/" + message;
        Debug.Log(message);
        WWW www = new WWW(message);
        yield return www;

        while (!www.isDone)
        {
            yield return null;
        }
        Debug.Log(www.text);
        if (!String.IsNullOrEmpty(www.text))
        {
            try
            {
                SingInManager.ServerAnswer response = JsonUtility.FromJson<SingInManager.ServerAnswer>(www.text);
                Debug.Log("Success: " + response.response.success);

            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
        www.Dispose();

    }
}
