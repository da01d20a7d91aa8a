/*
 * xUnit tests of the viewer's calls and events. xUnit builds a new instance for each test, so each
 * test starts with its own viewer, event provider and empty log. Handlers append strings to the
 * log, and each test compares the order of those entries with an expected list. The tests cover
 * the DebugMessage echo of each call, history, commands, paging, and how adding and removing
 * handlers and CloseEventSink change which handlers run.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IEBrowser;
using Xunit;

public class ViewerTests
{
	readonly CIEBrowserCtl viewer = new CIEBrowserCtl();
	/// <summary>
	/// Built over the viewer in the constructor, so every handler in a test attaches to the same
	/// provider.
	/// </summary>
	readonly _IIEBrowserCtlEvents_Event events;
	readonly List<string> log = new List<string>();

	public ViewerTests()
	{
		// The runtime's part on .NET Framework, which Mono lacks: the provider named by the attribute, over the viewer.
		var attribute = (ComEventInterfaceAttribute)typeof(_IIEBrowserCtlEvents_Event).GetCustomAttributes(typeof(ComEventInterfaceAttribute), false)[0];
		events = (_IIEBrowserCtlEvents_Event)Activator.CreateInstance(attribute.EventProvider, viewer);
	}

	/// <summary>
	/// ContextMenuDisplay, AppCommand and KeyDown are left out, so they never reach the log.
	/// Calling this twice would log every event twice.
	/// </summary>
	void RecordAll()
	{
		events.SpaceToNextDocument += () => log.Add("SpaceToNextDocument");
		events.DebugMessage += m => log.Add("DebugMessage " + m);
		events.TitleChange += t => log.Add("TitleChange " + t);
		events.AfterShowHTML += () => log.Add("AfterShowHTML");
		events.BeforeNavigate += u => log.Add("BeforeNavigate " + u);
		events.StatusTextChange += u => log.Add("StatusTextChange " + u);
		events.NavigateComplete += (d, u) => log.Add("NavigateComplete " + u);
	}

	[Fact]
	public void ShowHTMLFiresItsTitleThenAfterShowHTML()
	{
		RecordAll();
		// The DebugMessage entry echoes the call name and its argument; the title text comes from
		// the title element.
		viewer.ShowHTML("<html><title>Hi</title>x</html>");
		Assert.Equal(new[] { "DebugMessage ShowHTML <html><title>Hi</title>x</html>", "TitleChange Hi", "AfterShowHTML" }, log);
	}

	[Fact]
	public void NavigateAndNavigateInPlaceFireTheNavigationEventsWithTheViewer()
	{
		RecordAll();
		object document = null;
		// This handler is added after RecordAll's handler and only captures the document, so it
		// adds no log entries.
		events.NavigateComplete += (d, u) => document = d;
		viewer.Navigate("http://a/");
		viewer.NavigateInPlace("http://b/");
		Assert.Equal(new[] {
			"DebugMessage Navigate http://a/", "BeforeNavigate http://a/", "StatusTextChange http://a/", "NavigateComplete http://a/",
			"DebugMessage NavigateInPlace http://b/", "BeforeNavigate http://b/", "StatusTextChange http://b/", "NavigateComplete http://b/" }, log);
		Assert.Same(viewer, document);
	}

	[Fact]
	public void HistoryMovesBackAndForward()
	{
		// Only URLs are logged, so the expected list is the sequence of pages reached.
		events.NavigateComplete += (d, u) => log.Add(u);
		viewer.Navigate("http://a/");
		viewer.Navigate("http://b/");
		Assert.True(viewer.CanBack());
		Assert.False(viewer.CanForward());
		log.Clear();
		viewer.GoBack();
		Assert.True(viewer.CanForward());
		viewer.GoForward();
		// The test expects NavigateInPlace to replace b with c rather than add an entry. The
		// history becomes a, c; the first GoBack reaches a and the second, at the start, logs
		// nothing.
		viewer.NavigateInPlace("http://c/");
		viewer.GoBack();
		viewer.GoBack();
		Assert.Equal(new[] { "http://a/", "http://b/", "http://c/", "http://a/" }, log);
		Assert.False(viewer.CanBack());
	}

	[Fact]
	public void CallsThatOnlyReachTheViewerArriveWithTheirArgument()
	{
		RecordAll();
		viewer.FindTextW("word");
		viewer.FindInPage();
		viewer.ViewSource();
		// Unlike the string calls, the echo here is expected to be 3 for the boxed 7, not the
		// value passed.
		viewer.HighlightTextFragments(7);
		Assert.Equal(new[] { "DebugMessage FindTextW word", "DebugMessage FindInPage", "DebugMessage ViewSource", "DebugMessage HighlightTextFragments 3" }, log);
	}

	[Fact]
	public void CommandsFollowHistoryAndPaging()
	{
		// Before any navigation only ViewSource of these is expected to be available, and an
		// unknown name such as Print answers false.
		Assert.False(viewer.CanExecuteCommand("GoBack"));
		Assert.False(viewer.CanExecuteCommand("PageDown"));
		Assert.True(viewer.CanExecuteCommand("ViewSource"));
		Assert.False(viewer.CanExecuteCommand("Print"));
		viewer.Navigate("http://a/");
		viewer.Navigate("http://b/");
		Assert.True(viewer.CanExecuteCommand("GoBack"));
		Assert.False(viewer.CanExecuteCommand("GoForward"));
		RecordAll();
		// ExecuteCommand logs its own DebugMessage, then the one of the GoBack it runs, then the
		// navigation event.
		viewer.ExecuteCommand("GoBack");
		Assert.Equal(new[] { "DebugMessage ExecuteCommand GoBack", "DebugMessage GoBack", "NavigateComplete http://a/" }, log);
		Assert.True(viewer.CanExecuteCommand("GoForward"));
	}

	[Fact]
	public void PageDownGoesToTheNextDocument()
	{
		RecordAll();
		// With nothing to page through, PageDown is expected to raise SpaceToNextDocument after
		// its echo.
		Assert.False(viewer.CanPageDown());
		viewer.PageDown();
		Assert.Equal(new[] { "DebugMessage PageDown", "SpaceToNextDocument" }, log);
	}

	[Fact]
	public void AmbientDLControlIsTheViewersFlags()
	{
		Assert.Equal(0x70, viewer.get_AmbientDLControl());
	}

	[Fact]
	public void AfterCloseEventSinkNoHandlerIsCalledAndHandlersStillGo()
	{
		_IIEBrowserCtlEvents_TitleChangeEventHandler title = t => log.Add(t);
		_IIEBrowserCtlEvents_AfterShowHTMLEventHandler shown = () => log.Add("shown");
		events.TitleChange += title;
		events.AfterShowHTML += shown;
		// Both handlers stay attached here, yet the ShowHTML below must log nothing.
		viewer.CloseEventSink();
		viewer.ShowHTML("<title>x</title>");
		events.TitleChange -= title;
		events.AfterShowHTML -= shown;
		Assert.Empty(log);
	}

	[Fact]
	public void EachHandlerGetsItsOwnEventOnceForEachAdd()
	{
		_IIEBrowserCtlEvents_TitleChangeEventHandler title = t => log.Add("title " + t);
		// The same delegate added twice runs twice per event in order of adding, and removing it
		// once takes away only one of those adds.
		events.TitleChange += title;
		events.TitleChange += title;
		events.TitleChange += t => log.Add("other " + t);
		events.AfterShowHTML += () => log.Add("shown");
		viewer.ShowHTML("<title>x</title>");
		Assert.Equal(new[] { "title x", "title x", "other x", "shown" }, log);
		log.Clear();
		events.TitleChange -= title;
		viewer.ShowHTML("<title>y</title>");
		Assert.Equal(new[] { "title y", "other y", "shown" }, log);
	}

	[Fact]
	public void RemovingLeavesOtherHandlersAndTheLastLetsAddStartAgain()
	{
		_IIEBrowserCtlEvents_TitleChangeEventHandler title = t => log.Add(t);
		// Removing a delegate that was never added is expected to be ignored. This holds before
		// any add and for a new lambda, which equals no attached delegate.
		events.TitleChange -= title;
		events.TitleChange += title;
		events.TitleChange -= t => log.Add("never added");
		viewer.ShowHTML("<title>kept</title>");
		// This removes the only handler and adds it back, so delivery must resume after the list
		// has been empty.
		events.TitleChange -= title;
		events.TitleChange += title;
		viewer.ShowHTML("<title>again</title>");
		Assert.Equal(new[] { "kept", "again" }, log);
	}
}
