/*
 * Menu entry holding an on/off Value that either left or right flips. It is shown after the entry
 * name with a true or false label, which both constructors default to Yes and No.
 */
using Microsoft.Xna.Framework;
using Xen;

namespace GameEngine
{
	public abstract class BooleanEntry: MenuEntry
	{
		public bool Value;
		
		public string ValueTrueText;
		public string ValueFalseText;
		
		public BooleanEntry(MenuScreen ownerMenu) : base(ownerMenu) 
		{ 
			ValueTrueText = "Yes";
			ValueFalseText = "No";
		}
		
		public BooleanEntry(MenuScreen ownerMenu, string name, Vector2 position):
			base(ownerMenu, name, position)
		{ 
			ValueTrueText = "Yes";
			ValueFalseText = "No";
		}
		
		public override void OnSelect()
		{	

		}
		
		public override void OnRight()
		{	
			Value = !Value;
			
			base.OnRight();
		}
		
		public override void OnLeft()
		{
			Value = !Value;
			
			base.OnLeft();
		}
		
		public override void PreDraw (FrameState state)
		{
			string output = Name;
			string valueText = Value ? ValueTrueText : ValueFalseText;

			// A selected entry wraps the label in angle brackets, giving e.g. Name<Yes>. Otherwise
			// the menu spacing goes before it.
			if (Selected)
			{
				output +=  MenuStringManager.StringProcess("<" + valueText + ">");
			}
			else
			{
				output += MenuStringManager.StringProcess(Core.MenuGraphics.spacing + valueText);
			}
			
			_entryText.SetText(output);
			base.PreDraw(state);
		}
			
	}
}
