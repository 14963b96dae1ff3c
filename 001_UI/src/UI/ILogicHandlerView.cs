/*
 * Contract for a view bound to a Dialog-derived logic handler, which it can register and return,
 * and which is told when it opens or closes.
 */
using UI;
using UniRx;
using UnityEngine;

namespace UI
{
	public interface ILogicHandlerView<T> where T : Dialog
	{
		void RegisterLogicHandler (T handler_);
		T GetLogicHandler ();
		void OnOpen ();
		void OnClose ();
	}

}
