/*
 * Demo window that links UI widgets to two view models in both directions. The constructor
 * registers a MyTestViewModel and a UIViewStyleViewModel with ViewModelBinder. InitView finds the
 * child widgets, sends user input into the view models, and subscribes handlers that update the
 * widgets when properties or the list change. Add and remove clicks only edit btnList; the list's
 * OnAdd and OnRemoveAt events then create or destroy clones of imagePanel, so buttonList stays in
 * the same order as btnList.
 */
using SELBETO;
using SELBETO.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MVVMTestWindow : UIViewBase
{
    private Text nameText;
    private InputField inputField;
    private Button addButton;
    private Button removeButton;
    private GameObject imagePanel;
    private int index;
    private MyTestViewModel testViewModel;
    private UIViewStyleViewModel viewStyleViewModel;
    /// <summary>
    /// Holds the clones made for btnList entries at matching indices, so RemoveButton can use the
    /// list index it is given.
    /// </summary>
    private List<GameObject> buttonList = new List<GameObject>();
    private Image windowBg;
    public MVVMTestWindow()
    {
        Debug.Log("初始化界面MVVMTestWindow");
        testViewModel = ViewModelBinder.Add<MyTestViewModel>();
        viewStyleViewModel = ViewModelBinder.Add<UIViewStyleViewModel>();
    }
    public override void InitView()
    {
        base.InitView();
        windowBg = UIObject.GetComponent<Image>();
        nameText = Util.FindChildTrans(UIObject, "NameText").GetComponent<Text>();
        inputField = Util.FindChildTrans(UIObject, "InputField").GetComponent<InputField>();
        addButton = Util.FindChildTrans(UIObject, "Button_add").GetComponent<Button>();
        removeButton = Util.FindChildTrans(UIObject, "Button_remove").GetComponent<Button>();
        imagePanel = Util.FindChildTrans(UIObject, "ImagePanel").gameObject;
        addButton.onClick.AddListener(delegate () {
            index += 1;
            testViewModel.btnList.Add("new button " + index);
        });
        removeButton.onClick.AddListener(delegate () {
            // A click always removes the oldest entry, and on an empty list it does nothing.
            if (testViewModel.btnList.Count > 0)
            {
                testViewModel.btnList.RemoveAt(0);
            }
        });
        inputField.onValueChanged.AddListener(delegate (string o) {
            testViewModel.Name.Value = o;
        });
       
        testViewModel.Bind<string>("Name", OnNamePropertyValueChanged);
        testViewModel.btnList.OnAdd += new ObservableList<string>.AddHandler(AddButton);
        testViewModel.btnList.OnRemoveAt += new ObservableList<string>.RemoveAtHandler(RemoveButton);
        //UIViewStyleViewModel分页修改
        viewStyleViewModel.Bind<Color>("WindowBgColor", (o,n) => {
            windowBg.color = n;
        });
        // Applies the current color now as well, so the background matches the view model before
        // any change arrives.
        windowBg.color = viewStyleViewModel.GetPropertyValue<Color>("WindowBgColor").Value;
        viewStyleViewModel.Bind<int>("ButtonTextMiddleSize", (o, n) => {
            // The Text components are fetched again on every change, so clones added after
            // InitView are resized too. By default this finds only active components.
            var list= UIObject.GetComponentsInChildren<Text>();
            foreach (var item in list)
            {
                item.fontSize = n;
            }
        });
        viewStyleViewModel.Bind<Color>("ButtonNormalColor", (o, n) => {
        });
    }

    private void OnNamePropertyValueChanged(string oldValue, string newValue)
    {
        nameText.text = newValue.ToString();
    }
    private void AddButton(string _name)
    {
        // The clone goes beside the template under the same parent, reset to local origin and unit
        // scale, then activated.
        GameObject go = UnityEngine.GameObject.Instantiate(imagePanel);
        go.GetComponentInChildren<Text>().text = _name;
        go.transform.SetParent(imagePanel.transform.parent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        buttonList.Add(go);
    }
    private void RemoveButton(int _index)
    {
        UnityEngine.GameObject.Destroy(buttonList[_index]);
        buttonList.RemoveAt(_index);
    }
}
