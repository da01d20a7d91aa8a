/*
 * Drives the viewer from the command line: the first argument is shown as HTML, each further
 * argument is navigated to in order, then it steps back once, prints the history and paging state,
 * pages down and closes the event sink. Every handler is attached before the first call, so the
 * events that ShowHTML raises are printed too.
 */
using System;
using System.Runtime.InteropServices;
using IEBrowser;

static class Program
{
	static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.WriteLine("usage: Example.exe HTML [URL...]");
			// With no HTML argument it exits with code 1 before any viewer is created.
			return 1;
		}
		CIEBrowserCtl viewer = new CIEBrowserCtl();
		// On Mono the caller does the runtime's part: it creates the event provider named by the attribute, over the viewer.
		var attribute = (ComEventInterfaceAttribute)typeof(_IIEBrowserCtlEvents_Event).GetCustomAttributes(typeof(ComEventInterfaceAttribute), false)[0];
		var events = (_IIEBrowserCtlEvents_Event)Activator.CreateInstance(attribute.EventProvider, viewer);
		events.SpaceToNextDocument += () => Console.WriteLine("SpaceToNextDocument");
		events.ContextMenuDisplay += (x, y) => Console.WriteLine("ContextMenuDisplay {0} {1}", x, y);
		events.AppCommand += command => Console.WriteLine("AppCommand {0}", command);
		events.DebugMessage += message => Console.WriteLine("DebugMessage {0}", message);
		events.TitleChange += title => Console.WriteLine("TitleChange {0}", title);
		events.AfterShowHTML += () => Console.WriteLine("AfterShowHTML");
		events.BeforeNavigate += url => Console.WriteLine("BeforeNavigate {0}", url);
		events.StatusTextChange += text => Console.WriteLine("StatusTextChange {0}", text);
		// The comparison is by reference, so the viewer itself prints as a label rather than
		// through its ToString.
		events.NavigateComplete += (document, url) => Console.WriteLine("NavigateComplete {0} {1}", document == viewer ? "(the viewer)" : document, url);
		events.KeyDown += key => Console.WriteLine("KeyDown {0}", key);

		viewer.ShowHTML(args[0]);
		for (int i = 1; i < args.Length; i++)
			viewer.Navigate(args[i]);
		// GoBack runs before the state is printed, so CanBack and CanForward report the history
		// after this step.
		viewer.GoBack();
		Console.WriteLine("CanBack {0}, CanForward {1}, CanPageDown {2}, AmbientDLControl 0x{3:X}",
			viewer.CanBack(), viewer.CanForward(), viewer.CanPageDown(), viewer.get_AmbientDLControl());
		viewer.PageDown();
		// The tests expect that no handler runs after CloseEventSink, so it comes after the last
		// call whose events should be printed.
		viewer.CloseEventSink();
		return 0;
	}
}
