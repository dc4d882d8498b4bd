using System;
using System.Collections.Generic;
using WelreTia.P2P.ICE.Message;

namespace WelreTia
{
    /*********************************************************************
     * 对于单一事件委托定义
     * 
     * 因为Imps主要是被外面调用，外面调用的方便性比内中优化更重要。
     * 所以采用每个需要用到的事件奖励一个delegate形式，方便事件注册
     *
     ********************************************************************/


	#region 通用事件委托

	/// <summary>
	/// 所有单一单一OnEvent的委托重载
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="handler"></param>
	/// <param name="e"></param>
	public delegate void OnEventHandlerDelegate(
		object sender,
		EventHandler handler,
		EventArgs e);

	///<summary>
	///所有单一一OnEvent<T>系列事件的委托重载
	///</summary>
	public delegate void OnEventHandlerDelegate<TEventArgs>(
		object sender,
		EventHandler<TEventArgs> handler,
		TEventArgs e) where TEventArgs : EventArgs;
	#endregion

	/*****************************************************************
	  * 带附加参数的事件
	  * 
	  ****************************************************************/
	public delegate void OnDelegateInviteErrorListEventHandler(
			object sender,
			DelegateInviteErrorListEventHandler handler,
			List<ZenmevioErrorEventArgs> e);
}
