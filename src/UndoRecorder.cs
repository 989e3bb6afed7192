/*
 * Remembers one undoable action and its objects, keeping the Undo menu item's caption and enabled
 * state in step with it.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace BlogExpress
{
	public class UndoRecorder
	{
		//Members
		public string Action=null;
		public ArrayList objHolder=null;
		public MenuItem UndoMenu=null;
		//Methods
		public UndoRecorder(MenuItem UndoMenu){
			this.UndoMenu=UndoMenu;
		}
		public void Record(string Action, ArrayList objHolder){
			// Each call overwrites the previous action, so only one undo step is kept.
			this.Action=Action;
			this.objHolder=objHolder;
			UndoMenu.Text="&Undo " + this.Action;
			UndoMenu.Enabled=true;
		}
		public void Clear(){
			Action=null;
			objHolder=null;
			UndoMenu.Enabled=false;
			UndoMenu.Text="&Undo";
		}
	}
}
