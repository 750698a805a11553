using System;
using System.Collections;
using UnityEngine;

namespace UniFramework
{
	/// <summary>
	/// Scaled and real elapsed time are passed separately, so each module can choose which clock it
	/// follows.
	/// </summary>
	public interface IUpdateModule
	{
		/// <summary>
		/// 轮询更新
		/// </summary>
		public void Update(float elapseSeconds, float realElapseSeconds);
	}
}

namespace UniFramework.Update
{
	/// <summary>
	/// These coroutine members have the same signatures as MonoBehaviour's. Each Add listener
	/// method has a matching Remove, so keep a reference to the delegate you add in order to remove
	/// it later.
	/// </summary>
	public interface IUpdateDriver
	{
		/// <summary>
		/// 停止协程
		/// </summary>
		public void StopCoroutine(string methodName);

		/// <summary>
		/// 开始协程
		/// </summary>
		public Coroutine StartCoroutine(string methodName);

		/// <summary>
		/// 开始协程
		/// </summary>
		public Coroutine StartCoroutine(string methodName, [UnityEngine.Internal.DefaultValue("null")] object value);

		/// <summary>
		/// 开始协程
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine);

		/// <summary>
		/// 停止协程
		/// </summary>
		public void StopCoroutine(IEnumerator routine);

		/// <summary>
		/// 停止协程
		/// </summary>
		public void StopCoroutine(Coroutine routine);

		/// <summary>
		/// 停止所有协程
		/// </summary>
		public void StopAllCoroutines();

		/// <summary>
		/// 添加到更新回调列表
		/// </summary>
		public void AddUpdateListener(System.Action<float> action);

		/// <summary>
		/// 添加到帧更新回调列表
		/// </summary>
		public void AddFixedUpdateListener(System.Action<float> action);

		/// <summary>
		/// 添加到延迟更新回调列表
		/// </summary>
		public void AddLateUpdateListener(System.Action<float> action);

		/// <summary>
		/// 从更新回调列表内移除
		/// </summary>
		public void RemoveUpdateListener(System.Action<float> action);

		/// <summary>
		/// 从帧更新回调列表内移除
		/// </summary>
		public void RemoveFixedUpdateListener(System.Action<float> action);

		/// <summary>
		/// 从延迟更新回调列表内移除
		/// </summary>
		public void RemoveLateUpdateListener(System.Action<float> action);

		/// <summary>
		/// 游戏暂停事件
		/// </summary>
		public void AddOnApplicationPauseListener(System.Action<bool> action);

		/// <summary>
		/// 移除游戏暂停事件
		/// </summary>
		public void RemoveOnApplicationPauseListener(System.Action<bool> action);
	}
}
