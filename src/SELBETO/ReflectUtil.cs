/*
 * Maps class names to types through CustomClassAttribute markers in that attribute's assembly.
 * Results are cached in a static dictionary shared by both GetCustomClass overloads and by
 * GetAllCustomClass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SELBETO {
	public class ReflectUtil {
		/// <summary>
		/// 以标签为标记反射
		/// </summary>
		private static Dictionary<string, Type> typeDic = new Dictionary<string, Type>();

		/// <summary>
		/// 获取自定义c#对象
		/// </summary>
		/// <param name="_className"></param>
		/// <returns></returns>
		public static Type GetCustomClass(string _className) {
			// On a cache miss every type in the assembly is scanned. The returned type is the
			// attribute's ClassType, not the decorated type. A name that is not found is not
			// cached, so each later miss rescans.
			Type classType = null;
			if (typeDic.TryGetValue(_className,out classType)) {
				return classType;
			}

			Type[] types = Assembly.GetAssembly(typeof(CustomClassAttribute)).GetTypes();
			foreach (var t in types) {
				object[] attributes = t.GetCustomAttributes(true);
				foreach (var attr in attributes) {
					CustomClassAttribute cAttr = attr as CustomClassAttribute;
					if (cAttr == null) continue;
					if (cAttr.ClassName == _className) {
						classType = cAttr.ClassType;
						typeDic.Add(_className,classType);
						break;
					}
				}
			}
			return classType;
		}

		/// <summary>
		/// This overload matches T or its subclasses and scans the assembly that defines T, but it
		/// shares the same name cache as the non-generic overload.
		/// </summary>
		public static Type GetCustomClass<T>(string _className) where T : CustomClassAttribute {
			Type classType = null;
			if (typeDic.TryGetValue(_className,out classType)) {
				return classType;
			}

			Type[] types = Assembly.GetAssembly(typeof(T)).GetTypes();
			foreach (var t in types) {
				object[] attributes = t.GetCustomAttributes(true);
				foreach (var attr in attributes) {
					T cAttr = attr as T;
					if (cAttr == null) continue;
					if (cAttr.ClassName == _className) {
						classType = cAttr.ClassType;
						typeDic.Add(_className,classType);
						break;
					}
				}
			}
			return classType;
		}
		
		/// <summary>
		/// CodeClassAttribute标记的类
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public static List<T> GetClasses<T>() where T: Attribute {
			// Only attributes whose exact runtime type is CodeClassAttribute are collected, and
			// each one is cast to T with as.
			List<T> list = new List<T>();
			list.Clear();
			Type[] types = Assembly.GetAssembly(typeof(CodeClassAttribute)).GetTypes();
			foreach (var type in types) {
				object[] attrs = type.GetCustomAttributes(true);
				for (int i = 0; i < attrs.Length; i++) {
					if (attrs[i].GetType() == typeof(CodeClassAttribute)) {
						list.Add(attrs[i] as T);
					}
				}
			}
			return list;
		}
		
		/// <summary>
		/// Searches only the executing assembly by simple name, not namespace-qualified, and takes
		/// the first match. It throws when nothing matches.
		/// </summary>
		public static Type GetType(string className) {
			//根据类名获取这个类
			Type type = Assembly.GetExecutingAssembly().GetTypes().FirstOrDefault(t => t.Name == className);
			if (type == null) {
				throw new Exception($"找不到该类:'{className}'");
			}

			return type;
		}

		/// <summary>
		/// Fills the cache ahead of time. The indexer overwrites entries, so a later attribute with
		/// the same ClassName wins.
		/// </summary>
		public static void GetAllCustomClass() {
			Type[] types = Assembly.GetAssembly(typeof(CustomClassAttribute)).GetTypes();
			foreach (var t in types) {
				object[] attributes = t.GetCustomAttributes(true);
				foreach (var attr in attributes) {
					CustomClassAttribute cAttr = attr as CustomClassAttribute;
					if (cAttr == null) continue;
					typeDic[cAttr.ClassName] = cAttr.ClassType;
				}
			}
		}
	}
}
