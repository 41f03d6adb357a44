/*
 * Round-trips a task through CRMMgr and runs the task state list through Lists.RoundTrip.
 */
using System;
using System.Linq;
using Xunit;

namespace RaldeFen.CRM.Tests
{
	public class TaskTests
	{
		readonly CRMMgr mgr = new CRMMgr();

		[Fact]
		public void TaskIsAddedUpdatedFoundAndDeleted()
		{
			string n = Db.Unique("Tsk");
			Task t = new Task();
			t.TaskTitle = n;
			t.OpportunityID = Make.Opportunity(0, n);
			t.TaskDeadline = new DateTime(2030, 1, 31, 17, 0, 0);
			Assert.True(mgr.AddTask(t));
			// AddTask only reports success, so the new task is found by its unique title.
			Task got = mgr.FindTasks().Cast<Task>().Single(x => x.TaskTitle == n);
			Assert.Equal(t.OpportunityID, got.OpportunityID);
			Assert.Equal(t.TaskDeadline, got.TaskDeadline);
			got.TaskState = 2;
			got.TaskMemo = "call back";
			Assert.True(mgr.UpdateTask(got));
			Assert.Equal(2, mgr.GetTask(got.TaskID).TaskState);
			Assert.True(mgr.DelTask(got.TaskID));
			Assert.Null(mgr.GetTask(got.TaskID));
		}

		[Fact]
		public void TaskStates()
		{
			// FindTaskState fills both the find slot and the list-all slot.
			Lists.RoundTrip((id, nm) => new TaskState { TaskStateID = id, TaskStateName = nm }, mgr.AddTaskState,
				mgr.FindTaskState, mgr.FindTaskState, x => x.TaskStateID, x => x.TaskStateName,
				mgr.UpdateTaskState, mgr.GetTaskState, mgr.DelTaskState);
		}
	}
}
