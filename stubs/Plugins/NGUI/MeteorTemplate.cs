// Stand-in for the NGUI.Meteor.Template add-on: the game names the namespace but calls nothing in it.
namespace NGUI.Meteor.Template
{
	public static class Template { }
}
