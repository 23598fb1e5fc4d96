/*
 * Drives the Animation found on this object or its children from the AnimationViewModel. Enabling
 * subscribes Play, Pause, Stop, clip selection and the AnimInvertSeekValue binding, then stops at
 * time 0. Pause and seeking freeze the state by zeroing its speed, and Play restarts it at speed
 * 1. Update writes normalized progress to AnimSeekValue while IsAnimationPlay is true, and it
 * clears that flag once the Animation stops.
 */
using UnityEngine;
using DG.Tweening;
using SELBETO.Anatomy;

namespace SELBETO
{
	/// <summary>
	/// Unity动画播放控制器
	/// </summary>
	public class UnityAnimationCtrl : MonoBehaviour, IModelAnimation
	{
		private AnimationViewModel animVM;
		private Transform trans;
		private Animation anim;
		private bool mIsPlaying = false;
		private AnimationState animState;
		private float animStateLength;
		private string animName;
		private bool isSeek;

		/// <summary>
		/// 是否播放
		/// </summary>
		/// <value><c>true</c> if this instance is playing; otherwise, <c>false</c>.</value>
		public bool IsPlaying { get { return mIsPlaying; } }


		private void Awake()
		{
			animVM = ViewModelBinder.Get<AnimationViewModel>();
			trans = transform;
			anim = trans.GetComponentInChildren<Animation>();

			if( animVM != null && anim != null )
			{
				//默认播放状态赋值
				animVM.IsAnimationPlay.Value = anim.playAutomatically;
				// anim.clip must be assigned. Its name and state are what Play() and Stop() use
				// until SetAnimClip or Play(string) replaces them.
				animName = anim.clip.name;
				animState = anim[anim.clip.name];
			}
		}

		private void OnEnable()
		{
			if( animVM == null ) return;
			animVM.OnSetAnimClipName += SetAnimClip;
			//开启绑定播放进度值
			animVM.Bind<float>( "AnimInvertSeekValue", OnSeek );
			animVM.Play += Play;
			animVM.Stop += Stop;
			animVM.Pause += Pause;

			Stop();
		}

		private void OnDisable()
		{
			if( animVM == null ) return;
			animVM.Play -= Play;
			animVM.Pause -= Pause;
			animVM.Stop -= Stop;
			animVM.UnBind<float>( "AnimInvertSeekValue", OnSeek );
			animVM.OnSetAnimClipName -= SetAnimClip;
		}

		private void OnDestroy()
		{
			if( animVM == null ) return;
			animVM.Play -= Play;
			animVM.Pause -= Pause;
			animVM.Stop -= Stop;
			animVM.UnBind<float>( "AnimInvertSeekValue", OnSeek );
			animVM.OnSetAnimClipName -= SetAnimClip;
		}

		private void OnSeek( float _old, float _new )
		{
			if( animState == null ) return;
			animState.speed = 0f;
			Seek( _new );
		}

		/// <summary>
		/// 暂停动画播放
		/// </summary>
		public void Pause()
		{
			if( animState == null ) return;
			animState.speed = 0;
			animVM.IsAnimationPlay.Value = false;
		}

		/// <summary>
		/// 停止动画播放
		/// </summary>
		public void Stop()
		{
			if( animState == null ) return;
			// Playing and then sampling at time 0 poses the model at the first frame; disabling
			// the state afterwards keeps that pose without advancing it.
			anim.Play( animName );
			animState.time = 0;
			anim.Sample();
			animState.enabled = false;
			Debug.Log( " =========================   " + animName );

			animVM.IsAnimationPlay.Value = false;
			animVM.AnimSeekValue.Value = 0f;
		}

		public void Play() { Play( animName ); }

		/// <summary>
		/// 跳动到某一进度
		/// </summary>
		/// <param name="_value"></param>
		public void Seek( float _value )
		{
			if( anim != null && !anim.isPlaying )
			{
				if( animState != null ) anim.Play( animState.name ); else anim.Play();
			}

			if( animState == null ) return;
			animState.speed = 0;//关掉动画的影响
			// Example: a value of 0.25 on a 4 s clip sets time to 1 s, and with speed 0 the pose
			// holds there.
			animState.time = _value * animState.length;
		}

		/// <summary>
		/// 播放动画
		/// </summary>
		public void Play( string _animName )
		{
			if( anim == null || animVM == null ) return;
			animState = anim[_animName];
			if( animState == null ) return;
			animState.speed = 1f;
			animStateLength = animState.length;

			anim.Play( _animName );

			//更新播放状态
			animVM.IsAnimationPlay.Value = true;
			animName = _animName;
		}

		private void Update()
		{
			if( animVM == null ) return;
			//刷新进度的UI
			if( animState != null && animVM.IsAnimationPlay.Value == true )//避免动画停止仍反馈至外部数据导致错误
			{
				// Example: time 5.5 on a 2 s clip gives 1.5, which is reported as 0.75; the modulo
				// keeps a looping clip's progress within 0–1.
				float tpTime = animState.time % animState.length;
				animVM.AnimSeekValue.Value = tpTime / animState.length;
			}

			//当动画播放结束时，重置UI状态
			if( anim != null && anim.isPlaying == true ) { return; }
			if( animVM.IsAnimationPlay.Value == true )
			{
				animVM.IsAnimationPlay.Value = false;
			}
		}

		public void SeekFrame( float _frame )
		{
			if( animState == null ) return;
			// Frames are converted at a fixed 30 per second, so frame 45 is 1.5 s. Play() then
			// runs the current clip at speed 1.
			animState.time = _frame / 30f;
			Play();
		}

		public void SetAnimClip( string _new )
		{
			// Null or empty names are ignored; otherwise the named clip becomes current and starts
			// playing.
			if( string.IsNullOrEmpty( _new ) ) { return; }
			animName = _new;
			Play( animName );
		}
	}
}
