using System;
using System.Collections.Generic;
using Welretix.ElementData.Interfaces;

namespace Welretix
{
	internal class ActionRecorder : IActionRecorder
	{
		private List<IAction> m_actions = new List<IAction>();
		private int m_currentAction = 0;
		private int m_startGroupAction = 0;
		private bool m_groupAction = false;
		private Dictionary<int, bool> m_combineWithNext = new Dictionary<int, bool>();

		#region IActionRecorder Members

		public event DoEventHandler DoEvent;

		public event UndoEventHandler UndoEvent;

		public event RemoveEventHandler RemoveEvent;

		public void Clear()
		{
			m_actions = new List<IAction>();
			m_currentAction = 0;
			m_startGroupAction = 0;
			m_groupAction = false;
			m_combineWithNext.Clear();
		}

		public bool GroupActions
		{
			private get
			{
				return m_groupAction;
			}
			set
			{
				m_startGroupAction = m_currentAction;
				m_groupAction = value;
			}
		}

		public void Add(IAction action, bool perform)
		{
			// First clear any later Undone Actions 
			while (m_currentAction < m_actions.Count)
				m_actions.RemoveAt(m_actions.Count - 1);
			// Set the Combiine value on the previous action
			if (m_actions.Count > 0)
			{
				bool combine = GroupActions && m_startGroupAction < m_currentAction;
				m_combineWithNext[m_currentAction - 1] = combine;
			}
			m_actions.Add(action);
			m_combineWithNext[m_currentAction] = false;
			m_currentAction = m_actions.Count;
			// May not have to perform action if perform status
			// has already previously occured, but it is safer to do it anyway.
			if (perform)
				action.Execute();
			OnDo(action);
		}

		/// <summary>
		/// Records an action that has already been done, so that it can be undone.
		/// </summary>
		public void Add(IAction action)
		{
			Add(action, false);
		}

		public void Remove(IAction action)
		{
			int pos = m_actions.IndexOf(action);
			m_actions.Remove(action);
			if (pos != -1 && pos < m_currentAction)
				m_currentAction--;
			if (pos != -1)	// the grouping follows the actions left: the one before joins the next only if the removed one did
			{
				if (pos > 0)
					m_combineWithNext[pos - 1] &= m_combineWithNext[pos];
				for (int i = pos; i < m_actions.Count; i++)
					m_combineWithNext[i] = m_combineWithNext[i + 1];
				m_combineWithNext.Remove(m_actions.Count);
			}
			if (m_currentAction > m_actions.Count)
				m_currentAction = m_actions.Count;
			if (m_actions.Count == 0)
				Clear();

			if (RemoveEvent != null)
				RemoveEvent(action);
		}

		public List<IAction> Actions
		{
			get
			{
				return m_actions;
			}
		}

		public bool CanUndo
		{
			get
			{
				return m_currentAction > 0;
			}
		}

		public void Undo()
		{
			if (!CanUndo)
				return;
			m_currentAction--;
			m_actions[m_currentAction].Undo();
			OnUndo(m_actions[m_currentAction]);

			while (m_currentAction > 0 && m_combineWithNext[m_currentAction - 1])
			{
				m_currentAction--;
				m_actions[m_currentAction].Undo();
				OnUndo(m_actions[m_currentAction]);
			}
		}

		public bool CanRedo
		{
			get
			{
				return m_currentAction < m_actions.Count;
			}
		}

		public void Redo()
		{
			if (!CanRedo)
				return;

			bool repeat = false;
			do
			{
				IAction action = m_actions[m_currentAction];
				action.Execute();
				repeat = m_combineWithNext[m_currentAction];
				m_currentAction++;
				OnDo(action);
			} while (repeat);
		}

		public int CurrentIndex
		{
			get
			{
				if (m_currentAction > Actions.Count)
					return Actions.Count;
				return m_currentAction;
			}
		}

		#endregion

		protected virtual void OnDo(IAction action)
		{
			if (DoEvent != null)
				DoEvent(action);
		}

		protected virtual void OnUndo(IAction action)
		{
			if (UndoEvent != null)
				UndoEvent(action);
		}
	}
}
