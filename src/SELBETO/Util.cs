/*
 * Static helpers for Unity code: angle clamping, random ints, hierarchy search and component
 * replacement, layer propagation, resolution switching, timestamp IDs, and conversions between
 * colours, hex strings and Vector3 text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO {
	public class Util {

		/// <summary>
		/// Wraps by at most one turn before clamping, so 370 becomes 10 and -400 becomes -40.
		/// </summary>
		public static float ClampAngle(float angle,float min,float max) {
			if (angle < -360) angle += 360;
			if (angle > 360) angle -= 360;
			return Mathf.Clamp(angle,min,max);
		}
		
		/// <summary>
		/// 获取随机 int
		/// </summary>
		/// <param name="num1"></param>
		/// <param name="num2"></param>
		/// <returns></returns>
		public static int GetRandomInt(int num1,int num2) {
			// Unity's int Range excludes its upper bound, so the arguments are ordered first. For
			// example, (5,2) yields 2, 3 or 4.
			if (num1 > num2) {
				return UnityEngine.Random.Range(num2,num1);
			} else {
				return UnityEngine.Random.Range(num1,num2);
			}
		}
		
		/// <summary>
		/// 清除内存
		/// </summary>
		public static void ClearMemory() {
			GC.Collect();
			UnityEngine.Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// 递归遍历查找子物体
		/// </summary>
		public static Transform FindChildTrans(GameObject parent,string childName) {
			// Transform.Find checks direct children, or a slash path, first. Otherwise the search
			// recurses depth-first and returns the first match.
			Transform trans = parent.transform.Find(childName);
			if (trans == null) {
				foreach (var t in parent.transform) {
					Transform child = t as Transform;
					trans = FindChildTrans(child.gameObject,childName);
					if (trans != null) {
						return trans;
					}
				}
			}
			return trans;
		}
		
		/// <summary>
		/// 获取子物体中不包含父物体的list
		/// </summary>
		public static List<T> GetChildComponentsNoParent<T>(GameObject _parent)where T : Component {
			List<T> list = new List<T>();
			T[] temp = _parent.GetComponentsInChildren<T>();
			T parent = _parent.GetComponent<T>();
			for (int i = 0; i < temp.Length; i++) {
				// Keeps only components on direct children and drops the parent's own component.
				if (parent != temp[i] && temp[i].transform.parent.gameObject == _parent) {
					list.Add(temp[i]);
				}
			}
			return list;
		}

		public static T GetChildComponent<T>(GameObject parent,string childName) where T : Component {
			Transform child = FindChildTrans(parent,childName);
			if (child != null) {
				return child.gameObject.GetComponent<T>();
			}
			return null;
		}

		/// <summary>
		/// 查找子物体组件-按名称查找
		/// </summary>
		public static T AddChildComponent<T>(GameObject parent,string childName) where T : Component {
			// Removes every existing T on the found child immediately before adding a fresh one.
			// Returns null when no child has that name.
			Transform child = FindChildTrans(parent,childName);
			if (child != null) {
				T[] ts = child.GetComponents<T>();
				for (int i = 0; i < ts.Length; i++) {
					if (ts[i] != null) {
						UnityEngine.Object.DestroyImmediate(ts[i]);
					}
				}

				return child.gameObject.AddComponent<T>();
			}
			return null;
		}

		/// <summary>
		/// 添加子物体
		/// </summary>
		public static void AddChildToParent(Transform parent,Transform child) {
			// After parenting, the child's local transform is reset and its whole subtree takes
			// the parent's layer.
			child.SetParent(parent);
			child.localPosition = Vector3.zero;
			child.localEulerAngles = Vector3.zero;
			child.localScale = Vector3.one;
			SetLayer(child,parent.gameObject.layer);
		}
		
		/// <summary>
		/// 设置该物体以及子物体layer层
		/// </summary>
		public static void SetLayer(Transform trans,int layer) {
			trans.gameObject.layer = layer;
			for (int i = 0; i < trans.childCount; i++) {
				Transform childTrans = trans.GetChild(i);
				childTrans.gameObject.layer = layer;
				SetLayer(childTrans,layer);
			}
		}

		/// <summary>
		/// 全屏或是取消全屏
		/// </summary>
		/// <param name="_flag"></param>
		public static void FullScreen(bool _flag) {
			// Both branches assume Screen.resolutions is not empty.
			int length = Screen.resolutions.Length;
			if (_flag) {
				// Enabling picks the last entry in the resolution list.
				Screen.SetResolution(Screen.resolutions[length - 1].width,Screen.resolutions[length - 1].height,true);
			} else {
				// Walks down from the highest entry, decrementing count each time both width and
				// height change. It stops at the fifth such change, so index ends on the lowest
				// entry seen before it. The loop never visits index 0.
				int index = 0;
				int count = 5;
				int oldw = 0;
				int oldh = 0;
				for (int i = length - 1; i > 0; i--) {
					if (oldw != Screen.resolutions[i].width && oldh != Screen.resolutions[i].height) {
						oldw = Screen.resolutions[i].width;
						oldh = Screen.resolutions[i].height;
						count--;
					}

					if (count <= 0) {
						break;
					}

					index = i;
				}

				Screen.SetResolution(Screen.resolutions[index].width,Screen.resolutions[index].height,true);
			}
			// SetResolution was called with fullscreen true in both branches; this line then
			// applies the requested flag.
			Screen.fullScreen = _flag;
		}

		/// <summary>
		/// 根据当前时间创建ID
		/// </summary>
		/// <returns></returns>
		public static string CreateIDByTime() {
			var day = DateTime.Now;
			// Produces 17 digits running from the year down to milliseconds.
			return day.ToString("yyyyMMddHHmmssfff").Replace("-","").Replace(":","").Replace(" ","").Replace("/","");
		}
		
		/// <summary>
		/// Returns RRGGBBAA in upper case, e.g. Color(1,0.5,0,1) gives "FF8000FF".
		/// </summary>
		public static string ColorToHex(Color color) {
			int intR = Mathf.RoundToInt(color.r * 255f);
			int intG = Mathf.RoundToInt(color.g * 255f);
			int intB = Mathf.RoundToInt(color.b * 255f);
			int intA = Mathf.RoundToInt(color.a * 255f);
			return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}",intR,intG,intB,intA);
		}

		/// <summary>
		/// 转换成颜色
		/// </summary>
		/// <returns>The to color.</returns>
		/// <param name="hex">Hex.</param>
		public static Color HexToColor(string hex) {

			// Expects at least eight hex digits with no leading '#'. "FF8000FF" gives (1, 0.502,
			// 0, 1).
			byte br = Byte.Parse(hex.Substring(0,2),System.Globalization.NumberStyles.HexNumber);
			byte bg = Byte.Parse(hex.Substring(2,2),System.Globalization.NumberStyles.HexNumber);
			byte bb = Byte.Parse(hex.Substring(4,2),System.Globalization.NumberStyles.HexNumber);
			byte cc = Byte.Parse(hex.Substring(6,2),System.Globalization.NumberStyles.HexNumber);
			float r = br / 255f;
			float g = bg / 255f;
			float b = bb / 255f;
			float a = cc / 255f;
			return new Color(r,g,b,a);
		}

		/// <summary>
		/// Rgbs the to color.
		/// </summary>
		/// <returns>The to color.</returns>
		/// <param name="_r">The red component.</param>
		/// <param name="_g">The green component.</param>
		/// <param name="_b">The blue component.</param>
		/// <param name="_a">The alpha component.</param>
		public static Color RGBToColor(int _r,int _g,int _b,int _a = 255) {
			float r = _r / 255f;
			float g = _g / 255f;
			float b = _b / 255f;
			float a = _a / 255f;

			return new Color(r,g,b,a);
		}

		/// <summary>
		/// 把 (0.49, -0.57, 2.7)这种格式 string 解析成Vector3
		/// </summary>
		/// <returns>The to vector3.</returns>
		/// <param name="_posStr">Position string.</param>
		public static Vector3 StringToVector3(string _posStr) {
			// Needs three comma-separated parts and ignores any beyond; numbers are parsed with the
			// invariant culture.
			_posStr = _posStr.Replace("(","").Replace(")","");
			string[] str = _posStr.Split(',');
			Vector3 pos = Vector3.zero;
			pos.x = float.Parse(str[0], System.Globalization.CultureInfo.InvariantCulture);
			pos.y = float.Parse(str[1], System.Globalization.CultureInfo.InvariantCulture);
			pos.z = float.Parse(str[2], System.Globalization.CultureInfo.InvariantCulture);
			return pos;
		}

		/// <summary>
		/// Vector3  to string
		/// </summary>
		public static string Vector3ToString(Vector3 _vec) {
			// Writes three decimals with commas and no parentheses, e.g. "0.490,-0.570,2.700",
			// which StringToVector3 can read back.
			PString value = new PString();
			value.Add(_vec.x.ToString("f3", System.Globalization.CultureInfo.InvariantCulture));
			value.Add(",");
			value.Add(_vec.y.ToString("f3", System.Globalization.CultureInfo.InvariantCulture));
			value.Add(",");
			value.Add(_vec.z.ToString("f3", System.Globalization.CultureInfo.InvariantCulture));
			return value.Value;
		}
	}
}
