/*
 * A finite state machine whose states are Action delegates: the update delegate is both the state
 * and its dictionary key, and begin and end delegates are optional. ChangeState records the
 * previous state, runs its end action, registers an unknown target on the fly and runs the
 * target's begin action. Update calls the current delegate each time it is called, and Lock blocks
 * every change.
 */
using System;
using System.Collections.Generic;
namespace QuavaRen {
	public class FSMState{
		private class StateInfo{
			public Action UpdateAction;
			public Action BeginAction;
			public Action EndAction;
			public StateInfo(Action i_update, Action i_begin, Action i_end){
				UpdateAction = i_update;
				BeginAction = i_begin;
				EndAction = i_end;
			}
		}

		#region Fied
		private Dictionary<Action, StateInfo> m_stateList = new Dictionary<Action, StateInfo>();
		private Action m_currentState;
		private Action m_nextState;
		private Action m_prevState;
		private bool m_lockFlag;
		#endregion
		#region property
		public bool Lock {
			get { return m_lockFlag; }
			set { m_lockFlag = value; }
		}
		public Action CurrentState {
			get { return m_currentState; }
		}
		#endregion
		#region public
		// ステート登録.
		public void Registry(Action i_action){
			this.Registry(i_action, null, null);
		}
		// ステート登録.
		public void Registry(Action i_update, Action i_begin, Action i_end){
			// Dictionary.Add throws when the same update delegate is registered twice, and
			// delegates compare equal by target and method.
			m_stateList.Add(i_update, new StateInfo(i_update, i_begin, i_end));
		}
		// リセット.
		public void Reset(){
			// Clears the registry but leaves the current and previous states in place.
			m_stateList.Clear();
		}
		public void ResetState(){
			m_currentState = null;
			m_prevState = null;
		}
		// ステートを変更.
		public void ChangeState(Action i_action){
			if(Lock == false){
				if(i_action != null){
					m_prevState = m_currentState;
					this.m_currentState = i_action;
					// The end action runs after m_currentState has already switched, so during it
					// the new state is already current.
					this.ExecuteEndAction(m_prevState);
					if(m_stateList.ContainsKey(m_currentState) == false){
						this.Registry(m_currentState);
					}
					this.ExecuteBeginAction(m_currentState);
				}
			}
		}
		public void Update(){
			if(m_currentState != null){
				m_currentState();
			}
		}
		private void ExecuteBeginAction(Action i_keyState){
			if(i_keyState == null)
				return;
			if(m_stateList.ContainsKey(i_keyState) == false)
				return;
			StateInfo stateInfo = m_stateList[i_keyState];
			if(stateInfo.BeginAction == null)
				return;
			stateInfo.BeginAction();
		}
		private void ExecuteEndAction(Action i_keyState){
			if(i_keyState == null)
				return;
			if(m_stateList.ContainsKey(i_keyState) == false)
				return;
			StateInfo stateInfo = m_stateList[i_keyState];
			if(stateInfo.EndAction == null)
				return;
			stateInfo.EndAction();
		}
		public bool IsCurrent(Action i_action){
			return i_action == m_currentState;
		}
		public bool IsNext(Action i_action){
			return i_action == m_nextState;
		}
		public bool IsCurrentOrNext(Action i_action){
			return this.IsCurrent(i_action) || this.IsNext(i_action);

		}
		public bool IsPrev(Action i_action){
			return i_action == m_prevState;
		}
		#endregion
	}		

}
