/*
 * Holds one task state lookup entry, an ID and a name, 0 and "" until set.
 */
namespace RaldeFen.CRM
{
	public class TaskState
	{
		private int	m_TaskStateID;
		private string	m_TaskStateName;

		public TaskState()
		{
			m_TaskStateID = 0;
			m_TaskStateName = "";
		}
		public int TaskStateID
		{
			get { return m_TaskStateID; }
			set { m_TaskStateID = value; }
		}
		public string TaskStateName
		{
			get { return m_TaskStateName; }
			set { m_TaskStateName = value; }
		}
	}
}
