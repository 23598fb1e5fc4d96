/*
 * Holds a set of exam questions and tracks the current one by index. Data comes from an
 * ExaminationData object or from a JSON file read through IFileOperation, and each ExaminationInfo
 * is wrapped in a QuestionItem. The navigation methods move Num and pass the chosen item to
 * SetQuestionAction. Each QuestionItem collects chosen option numbers, judges them against the
 * correct ones and reports the outcome through FinishAction.
 */
using UnityEngine;

namespace SELBETO
{
	using System.Collections.Generic;

	public class ExamQuestion
	{
		//题目编号
		public int Num;

		private ExaminationData mExaminationData;

		public List<QuestionItem> QuestionItemList;

		private IFileOperation fileOperation;

		public System.Action<QuestionItem> SetQuestionAction;

		public ExaminationData ExaminationData
		{
			get { return mExaminationData; }
			set { mExaminationData = value; }
		}
		

		~ExamQuestion()
		{
			Clear();
		}
		
		public ExamQuestion()
		{
			QuestionItemList = new List<QuestionItem>();
			fileOperation = SimpleContext.Get<IFileOperation>();
		}
		
		public ExamQuestion(ExaminationData _examinationData)
		{
			QuestionItemList = new List<QuestionItem>();
			SetData(_examinationData);
		}

		public void SetData(ExaminationData _examinationData)
		{
			if (_examinationData == null)
			{
				Debug.LogError("试题数据为空！");
				return;
			}
			mExaminationData = _examinationData;
			// Items are appended, not replaced, so calling SetData again adds the new questions
			// after any already loaded.
			foreach (var var in _examinationData.ExaminationInfoList)
			{
				QuestionItem item = new QuestionItem(var);
				QuestionItemList.Add(item);
			}
		}
		
		public void SetData(string _dataPath)
		{
			SetData(GetQuestionData(_dataPath));
		}
		
		public void SetQuestion(QuestionItem _item)
		{
			if (SetQuestionAction != null)
				SetQuestionAction(_item);
		}
		
		//清除数据
		public void Clear()
		{
			for (int x = 0; x < QuestionItemList.Count; x++)
				QuestionItemList[x] = null;
			QuestionItemList.Clear();
			SetQuestionAction = null;
			mExaminationData = null;
			Num = 0;
		}

		// 设置题目
		public void SetQuestion(int _num)
		{
			SetQuestion(GetQuestionItem(_num));
		}
		//下一题
		public void SetNextQuestion()
		{
			Num++;
			// Num is clamped to the valid range, so on the last of five questions (index 4) a
			// further next keeps Num at 4 and shows that question again, and a previous on index 0
			// stays at 0.
			Num = Mathf.Clamp(Num, 0, mExaminationData.ExaminationInfoList.Count-1);
			SetQuestion(Num);
		}
		//上一题
		public void SetLastQuestion()
		{
			Num--;
			Num = Mathf.Clamp(Num, 0, mExaminationData.ExaminationInfoList.Count-1);
			SetQuestion(Num);
		}
		
		//获取题目
		public QuestionItem GetQuestionItem(int _num)
		{
			return QuestionItemList[_num];
		}

		//题目验证
		public void Judge()
		{
			GetQuestionItem(Num).Judge();
		}
		
		//获取试题数据
		protected ExaminationData GetQuestionData(string _dataPath)
		{
			// The file text is parsed with JsonUtility, so its keys must match the serialized
			// fields of ExaminationData.
			ExaminationData data = JsonUtility.FromJson<ExaminationData>(fileOperation.ReadFile(_dataPath));
			Debug.Log(data.ExaminationInfoList.Count);
			return data;
		}
	}

	public class QuestionItem
	{
		/// <summary>
		/// Chosen option numbers; AddOption keeps this list free of duplicates.
		/// </summary>
		private List<int> optionList;
		public ExaminationInfo Info;
		private bool mIsFinisth;
		public bool IsFinish
		{
			get { return mIsFinisth; }
		}
		private bool mIsRight;
		public bool IsRight
		{
			get { return mIsRight; }
		}
		
		public System.Action<bool> FinishAction;


		~QuestionItem()
		{
			optionList = null;
		}

		public QuestionItem(ExaminationInfo _info)
		{
			Info = _info;
			optionList = new List<int>();
		}
		public void AddOption(int _option)
		{
			Debug.Log("AddOption" + _option);
			if (!optionList.Contains(_option))
				optionList.Add(_option);
		}
		public bool HasOption(int _option)
		{
			return optionList.Contains(_option);
		}
		public void RemoveOption(int _option)
		{
			Debug.Log("RemoveOption" + _option);
			if (optionList.Contains(_option))
				optionList.Remove(_option);
		}

		public void Judge()
		{
			bool _isRight = true;
			// The answer counts as right only when the chosen count equals the correct count and
			// every chosen option is in RightOption; e.g. with correct {1,3}, a choice of {3,1} is
			// right, while {1} or {1,2} is wrong.
			if (optionList.Count == Info.RightOption.Count)
			{
				for (int i = 0; i < optionList.Count; i++)
				{
					if (!Info.RightOption.Contains(optionList[i]))
					{
						_isRight = false;
						break;
					}
				}
			}
			else
			{
				_isRight =	false;
			}
			mIsRight = _isRight;
			// Judging marks the item finished whether the answer is right or wrong, and it can run
			// again after the options change.
			mIsFinisth = true;
			if (FinishAction != null)
				FinishAction(_isRight);
		}
	}
}
