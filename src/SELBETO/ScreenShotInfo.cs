/*
 * Serializable records for screenshots and their thumbnails, plus a list wrapper that adds entries
 * and finds or removes them by ID. Lookups scan the list in order, so when IDs repeat, the first
 * match wins.
 */
using UnityEngine;

namespace SELBETO
{
	using System;
	using System.Collections.Generic;
	using Loxodon.Log;
	
	[System.Serializable]
	public class ThumbInfo
	{
		/// <summary>
		/// 截图Id,根据时间戳生成
		/// </summary>
		public string ID;
		/// <summary>
		/// 缩略图名字
		/// </summary>
		public string Name;
		/// <summary>
		/// 截图时间
		/// </summary>
		public string Time;
		/// <summary>
		/// 缩略图路径
		/// </summary>
		public string ThumbPath;
		/// <summary>
		/// 全图路径
		/// </summary>
		public string Path;
	}
	
	

	public class ThumbInfoData
	{
		[SerializeField]
		public List<ThumbInfo> ScreenShotInfoList;

		public ThumbInfoData()
		{
			ScreenShotInfoList = new List<ThumbInfo>();
		}
		/// <summary>
		///	添加截图消息
		/// </summary>
		public void Add(ThumbInfo _info)
		{
			ScreenShotInfoList.Add(_info);
		}

		/// <summary>
		/// 通过id删除缩略图信息
		/// </summary>
		public void Remove(string _id)
		{
			foreach (var variable in ScreenShotInfoList)
			{
				if (variable.ID == _id)
				{
					// Returning right after Remove is needed, because carrying on the foreach over
					// a list that has just changed would throw; only the first entry with the ID
					// is removed.
					ScreenShotInfoList.Remove(variable);
					return ;
				}
			}
		}

		/// <summary>
		/// 获取截图信息
		/// </summary>
		public ThumbInfo GetInfo(string _id)
		{
			ThumbInfo ResultInfo = null;
			foreach (var variable in ScreenShotInfoList)
			{
				if (variable.ID == _id)
				{
					ResultInfo = variable;
					break;
				}
			}
			// Null when no entry has the ID, just as GetIndex returns -1 in that case.
			return ResultInfo;
		}

		/// <summary>
		/// 获取对应截图信息的index
		/// </summary>
		public int GetIndex(string _id)
		{
			for (int i = 0; i < ScreenShotInfoList.Count; i++)
			{
				if (ScreenShotInfoList[i].ID == _id)
					return i;
			}
			return -1;
		}
	}

}
