/*
 * Camera control contract. DealX, DealY, DealDistance and MoveXYZ are each exposed both as a
 * property and through a setter method. A target can be jumped to with SetToTarget or reached with
 * MoveToTarget. Lock, Unlock and SetEnable work with the LockCamera, IsEnable and IsEnableControl
 * flags to gate control, and CurrentCamera gives the Camera in use.
 */
using UnityEngine;
using System;

namespace SELBETO
{
    public interface ICameraController {

		
        void InitCameraData(object _data);



		void SetDealX(float _value);
		void SetDealY(float _value);
		void SetMoveXYZ(Vector3 _value);
		void SetDealDistance(float _value);
        void SetToTarget(GameObject _target);

        void SetCameraData(CameraBasicData _data);
        /// <summary>
        /// MoveToTarget takes an optional action. SetToTarget does not.
        /// </summary>
        void MoveToTarget(GameObject _target, Action _action = null);

		/// <summary>
		/// 设置摄像机是否可操作
		/// </summary>
		/// <param name="_enable"></param>
		void SetEnable(bool _enable);

		void Lock ();
		void Unlock ();

		float DealX { get; set;}
		float DealY { get; set; }
		float DealDistance { get; set; }
		Vector3 MoveXYZ { get;set;}
		Camera CurrentCamera { get; }
		bool Allowed { get; set; }
		bool IsEnable { get; set; }
		bool LockCamera { get; set; }
		bool IsEnableControl { get; set; }
    }
}
