/*
 * Shows one exam question at a time from the exam question store taken from the context, or from a
 * new one. InitView finds the controls, hands SetQuestionPanel to the store as its question
 * callback, asks for question 0, and routes the confirm, previous and next buttons to the store.
 * SetQuestionPanel rebuilds the option toggles from a template and records choices on the item
 * while it is unfinished. It also installs a finish callback that shows the right or wrong icon,
 * lists the correct option numbers and locks the options.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SELBETO.UI;

namespace SELBETO
{
    [CustomUIClass("QuestonWinow", typeof(QuestonWinow))]
    public class QuestonWinow : CommonUIBase
    {
        /// <summary>
        /// 选项
        /// </summary>
        GameObject item_option;
        /// <summary>
        /// 滚动条
        /// </summary>
        Scrollbar scrollbar;
        /// <summary>
        /// 关闭按钮
        /// </summary>
        Button btn_close;
        /// <summary>
        /// 确定按钮
        /// </summary>
        Button btn_confirm;
        /// <summary>
        /// 问题选项列表
        /// </summary>
        List<GameObject> optionList = new List<GameObject>();
        /// <summary>
        /// 下一题
        /// </summary>
        Button btn_next;
        /// <summary>
        /// 上一题
        /// </summary>
        Button btn_last;
        /// <summary>
        /// 正确答案item
        /// </summary>
        GameObject item_rightAnswer;
        /// <summary>
        /// 正确图标面板
        /// </summary>
        GameObject rightIcon;
        /// <summary>
        /// 错误图标面板
        /// </summary>
        GameObject wrongIcon;
        /// <summary>
        /// 正确答案列表面板
        /// </summary>
        List<GameObject> rightAnswerList = new List<GameObject>();
        /// <summary>
        /// 注意事项数据，用于生成总目录
        /// </summary>
        AttentionInfoList attentionData;
        /// <summary>
        /// 考题数据
        /// </summary>
        ExaminationData data;
        /// <summary>
        /// 考题文本显示
        /// </summary>
        Text QuestionText;

        /// <summary>
        /// 考核题库数据
        /// </summary>
        ExamQuestion examQuestion;


        public QuestonWinow()
        {
            UIDisType.mUIViewType = UIViewType.Popup;
            UIDisType.mUIViewMode = UIViewMode.Normal;
            UIDisType.mUIPierceType = UIPierceType.WithBg;
        }

        public override void Dispose()
        {
            base.Dispose();
            examQuestion.Clear();
            examQuestion = null;
        }

        public override void InitView()
        {
            base.InitView();
            scrollbar = Util.FindChildTrans(this.UIObject, "Scrollbar Vertical").GetComponent<Scrollbar>();
            item_option = Util.FindChildTrans(this.UIObject, "Toggle").gameObject;
            btn_close = Util.FindChildTrans(this.UIObject, "Button_关闭").GetComponent<Button>();
            btn_confirm = Util.FindChildTrans(this.UIObject, "Button_确定").GetComponent<Button>();
            btn_next = Util.FindChildTrans(this.UIObject, "Button_下一题").GetComponent<Button>();
            btn_last = Util.FindChildTrans(this.UIObject, "Button_上一题").GetComponent<Button>();
            item_rightAnswer = Util.FindChildTrans(this.UIObject, "Item_正确答案").gameObject;
            rightIcon = Util.FindChildTrans(this.UIObject, "_Right").gameObject;
            wrongIcon = Util.FindChildTrans(this.UIObject, "_Wrong").gameObject;
            QuestionText = Util.FindChildTrans(this.UIObject, "Text_问题").GetComponent<Text>();

            examQuestion = SimpleContext.Get<ExamQuestion>() ?? new ExamQuestion();

            RegistButtonClickEvent(btn_close.gameObject, (p) =>
            {
                MonoSingleton<UIManager>.Instance.HideUIView("QuestonWinow", null);
            });

            // Without data only the close button is wired: the return skips the question callback
            // and the confirm, previous and next handlers.
            if (examQuestion.ExaminationData == null)
            {
                Debug.LogError("考试数据为空，请检查数据是否已加载？");
                return;
            }

            // The callback is assigned before SetQuestion(0) so that the first question can be
            // drawn through it.
            examQuestion.SetQuestionAction = SetQuestionPanel;

            examQuestion.SetQuestion(0);

            RegistButtonClickEvent(btn_confirm.gameObject, (p) => { examQuestion.Judge(); });
            RegistButtonClickEvent(btn_last.gameObject, (p) => { examQuestion.SetLastQuestion(); });
            RegistButtonClickEvent(btn_next.gameObject, (p) => { examQuestion.SetNextQuestion(); });
        }

        /// <summary>
        /// 设置题目面板
        /// </summary>
        /// <param name="_item"></param>
        private void SetQuestionPanel(QuestionItem _item)
        {
            QuestionText.text = _item.Info.Question;
            //如果正确答案列表填充好了，则表示该题目已结束考试，将不能再按下Button_确定 按钮
            btn_confirm.interactable = !_item.IsFinish;
            //创建选项
            for (int i=0;i<optionList.Count;i++)
            {
                GameObject.Destroy(optionList[i]);
            }
            // Clearing the list drops the references to the old clones; Unity removes objects
            // passed to Destroy only at the end of the frame.
            optionList.Clear();

            // One toggle is cloned from the template per answer string and placed beside it.
            // Option numbers are 1-based, so three answers get labels and option numbers 1, 2 and
            // 3, the same numbers that HasOption, AddOption and RemoveOption receive.
            List<string> optionContent = _item.Info.Answer;

            for(int i=0;i<optionContent.Count;i++)
            {
                GameObject go = GameObject.Instantiate(item_option);
                go.transform.SetParent(item_option.transform.parent);
                go.transform.localScale = Vector3.one;
                go.transform.Find("TextLabel").GetComponent<Text>().text = optionContent[i];
                go.transform.Find("NumberLable").GetComponent<Text>().text = (i + 1).ToString();
                go.SetActive(true);
                optionList.Add(go);
                Toggle mToggle = go.GetComponent<Toggle>();
                // Set before the listener is added, so the options the user chose come back
                // without being added to the item again.
                mToggle.isOn = _item.HasOption(i + 1);
                if(!_item.IsFinish)
                {
                    // The copy is needed because a for loop shares one i across iterations, so a
                    // lambda capturing i would see its final value.
                    int _optionNum = i+1;
                    mToggle.onValueChanged.AddListener((p) => { if (p) _item.AddOption(_optionNum); else _item.RemoveOption(_optionNum); });
                }
                else
                {
                    // Finished items keep their restored selection but cannot be changed.
                    mToggle.interactable = false;
                }
            }

            // A finished item shows its stored result at once. An unfinished one hides both icons
            // and removes any correct-answer items left from the previous question.
            if(_item.IsFinish)
            {
                CreateRightAnswer(_item.Info.RightOption);
                wrongIcon.SetActive(!_item.IsRight);
                rightIcon.SetActive(_item.IsRight);
            }
            else
            {
                wrongIcon.SetActive(false);
                rightIcon.SetActive(false);

                for(int i=0;i<rightAnswerList.Count;i++)
                {
                    GameObject.Destroy(rightAnswerList[i]);
                }
                rightAnswerList.Clear();
            }

            //完成题目动作
            _item.FinishAction = (p) => {
                if (!p)
                {
                    Debug.Log("答案选择错误！");
                }
                wrongIcon.SetActive(!p);
                rightIcon.SetActive(p);
                btn_confirm.interactable = false;
                CreateRightAnswer(_item.Info.RightOption);
                //设置选项为只读
                for (int i = 0; i < optionList.Count; i++)
                {
                    optionList[i].GetComponent<Toggle>().interactable = false;
                }
            };
        }

        /// <summary>
        /// 创建正确答案列表
        /// </summary>
        private void CreateRightAnswer(List<int> _content)
        {
            // Previous correct-answer items are destroyed first, so repeated calls do not
            // duplicate them. Each number gets its own cloned item: [1, 3] gives two items reading
            // 1 and 3, and an empty list shows none.
            Debug.Log("创建正确答案列表");
            for (int i = 0; i < rightAnswerList.Count; i++)
            {
                GameObject.Destroy(rightAnswerList[i]);
            }
            rightAnswerList.Clear();
            for(int i=0;i<_content.Count;i++)
            {
                GameObject go = GameObject.Instantiate(item_rightAnswer);
                go.transform.SetParent(item_rightAnswer.transform.parent);
                go.transform.localScale = Vector3.one;
                go.GetComponentInChildren<Text>().text = _content[i].ToString();
                go.SetActive(true);
                rightAnswerList.Add(go);
            }
        }


        public override void UpdateView(object _uiData = null)
        {
            base.UpdateView(_uiData);
        }

    }
}
