/*
 * Places one SphereButton prefab instance per hot point under the root, named by the point's Id
 * and positioned and oriented from its Position and Forward strings. Clear destroys the instances,
 * and nothing happens per frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SELBETO.Anatomy;
using UnityEngine;

namespace SELBETO
{
	public class MarkPointSphereShot : MarkPointBase
	{

		private GameObject markObject;                                        //标注点子物体模板
		private List<GameObject> markObjects = new List<GameObject>();        //所有的标注点子物体

		public MarkPointSphereShot( Transform _root, List<HotPointInfo> hotPointInfoList ) : base( _root, hotPointInfoList )
		{

		}

		public override void Clear()
		{
			foreach( GameObject markObj in markObjects )
			{
				GameObject.Destroy( markObj );
			}
			markObjects.Clear();
		}

		public override void OnUpdate()
		{

		}

		protected override void OnCreate()
		{
			markObject = Resources.Load<GameObject>( "Markpoint/SphereButton" );

			foreach( HotPointInfo hotPointInfo in hotPointInfos )
			{
				GameObject obj = GameObject.Instantiate( markObject );
				obj.name = hotPointInfo.Id;
				obj.transform.parent = root;
				obj.transform.localPosition = StringToVector3( hotPointInfo.Position );
				// Position is local to root but forward is set in world space, so a rotated root
				// moves the sphere but does not change which way it faces.
				obj.transform.forward = StringToVector3( hotPointInfo.Forward );

				markObjects.Add( obj );
			}
		}

		/// <summary>
		/// Expects "x,y,z" with optional parentheses. Fewer than three parts throws, and
		/// numbers are parsed with the invariant culture.
		/// </summary>
		private Vector3 StringToVector3( string _posStr )
		{
			_posStr = _posStr.Replace( "(", "" ).Replace( ")", "" );
			string[] posStrs = _posStr.Split( ',' );

			Vector3 pos = Vector3.zero;
			// Example: "(1.5, -2, 0)" loses its parentheses, splits into three parts and parses to
			// (1.5, -2, 0); float.Parse accepts the leading spaces, and any parts after the third
			// are ignored.
			pos.x = float.Parse( posStrs[0], CultureInfo.InvariantCulture );
			pos.y = float.Parse( posStrs[1], CultureInfo.InvariantCulture );
			pos.z = float.Parse( posStrs[2], CultureInfo.InvariantCulture );

			return pos;
		}
	}
}
