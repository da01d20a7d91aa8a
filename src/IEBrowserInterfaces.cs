/*
 * Declares the COM interop types of the viewer. A dispatch source interface lists the events by
 * DispId, and there is one delegate type per event. A .NET event interface uses those delegates
 * and names, through its ComEventInterface attribute, the source interface and the provider that
 * serves the events. A dispatch interface holds the viewer's methods, and CIEBrowserCtl joins it
 * with the event interface, so the one object takes method calls and also exposes the events.
 * Callers that must build the provider themselves read that attribute to find its type.
 */
using System;
using System.Runtime.InteropServices;
namespace IEBrowser
	{
		/// <summary>
		/// The viewer's source interface; each advised sink gets these calls.
		/// </summary>
		[ComImport, Guid("A6730246-5BD8-49C3-97D0-9D1FDE30FA79"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
		public interface _IIEBrowserCtlEvents
		{
			/// <summary>
			/// The DispId, not the method name or position, identifies each event in a dispatch
			/// call. Changing a number breaks the match with the calls the viewer makes.
			/// </summary>
			[DispId(1)]
			void SpaceToNextDocument();

			[DispId(2)]
			void ContextMenuDisplay(int x, int y);

			[DispId(3)]
			void AppCommand(int command);

			/// <summary>
			/// Strings travel as BSTRs and reach the handler as .NET strings.
			/// </summary>
			[DispId(4)]
			void DebugMessage([In, MarshalAs(UnmanagedType.BStr)] string message);

			[DispId(5)]
			void TitleChange([In, MarshalAs(UnmanagedType.BStr)] string title);

			[DispId(6)]
			void AfterShowHTML();

			[DispId(7)]
			void BeforeNavigate([In, MarshalAs(UnmanagedType.BStr)] string url);

			[DispId(8)]
			void StatusTextChange([In, MarshalAs(UnmanagedType.BStr)] string text);

			/// <summary>
			/// The first argument is the document that the viewer shows.
			/// </summary>
			[DispId(9)]
			void NavigateComplete([In, MarshalAs(UnmanagedType.IDispatch)] object document, [In, MarshalAs(UnmanagedType.BStr)] string url);

			/// <summary>
			/// Events with plain int arguments get no marshalling attributes, so the default int
			/// marshalling applies.
			/// </summary>
			[DispId(10)]
			void KeyDown(int key);
		}

		/// <summary>
		/// Each delegate has the parameters of the source method of the same name without its
		/// attributes, and these are the handler types of the event interface below.
		/// </summary>
		public delegate void _IIEBrowserCtlEvents_SpaceToNextDocumentEventHandler();
		public delegate void _IIEBrowserCtlEvents_ContextMenuDisplayEventHandler(int x, int y);
		public delegate void _IIEBrowserCtlEvents_AppCommandEventHandler(int command);
		public delegate void _IIEBrowserCtlEvents_DebugMessageEventHandler(string message);
		public delegate void _IIEBrowserCtlEvents_TitleChangeEventHandler(string title);
		public delegate void _IIEBrowserCtlEvents_AfterShowHTMLEventHandler();
		public delegate void _IIEBrowserCtlEvents_BeforeNavigateEventHandler(string url);
		public delegate void _IIEBrowserCtlEvents_StatusTextChangeEventHandler(string text);
		public delegate void _IIEBrowserCtlEvents_NavigateCompleteEventHandler(object document, string url);
		public delegate void _IIEBrowserCtlEvents_KeyDownEventHandler(int key);

		/// <summary>
		/// The .NET events of the source interface; the runtime serves them through the event provider.
		/// </summary>
		[ComEventInterface(typeof(_IIEBrowserCtlEvents), typeof(_IIEBrowserCtlEvents_EventProvider)), ComVisible(false)]
		public interface _IIEBrowserCtlEvents_Event
		{
			/// <summary>
			/// The tests expect each add of a handler to deliver each event once, and each remove
			/// to undo one add.
			/// </summary>
			event _IIEBrowserCtlEvents_SpaceToNextDocumentEventHandler SpaceToNextDocument;
			event _IIEBrowserCtlEvents_ContextMenuDisplayEventHandler ContextMenuDisplay;
			event _IIEBrowserCtlEvents_AppCommandEventHandler AppCommand;
			event _IIEBrowserCtlEvents_DebugMessageEventHandler DebugMessage;
			event _IIEBrowserCtlEvents_TitleChangeEventHandler TitleChange;
			event _IIEBrowserCtlEvents_AfterShowHTMLEventHandler AfterShowHTML;
			event _IIEBrowserCtlEvents_BeforeNavigateEventHandler BeforeNavigate;
			event _IIEBrowserCtlEvents_StatusTextChangeEventHandler StatusTextChange;
			event _IIEBrowserCtlEvents_NavigateCompleteEventHandler NavigateComplete;
			event _IIEBrowserCtlEvents_KeyDownEventHandler KeyDown;
		}

		/// <summary>
		/// The viewer's default interface. Under Mono calls go through its vtable, so the members
		/// keep the order of CIEBrowserCtlClass.
		/// </summary>
		[ComImport, Guid("7A03440E-9612-45A5-8533-64F2C8BFB0F0"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
		public interface IIEBrowserCtl
		{
			/// <summary>
			/// Dispatch calls pick a method by DispId and vtable calls by position, so inserting a
			/// member here shifts every later one for vtable callers.
			/// </summary>
			[DispId(1)]
			void ShowHTML([In, MarshalAs(UnmanagedType.BStr)] string html);

			[DispId(3)]
			void FindTextW([In, MarshalAs(UnmanagedType.BStr)] string text);

			/// <summary>
			/// UnmanagedType.Struct on an object parameter marshals it as a VARIANT, so any value
			/// can be passed; the tests pass a boxed int.
			/// </summary>
			[DispId(4)]
			void HighlightTextFragments([In, MarshalAs(UnmanagedType.Struct)] object fragmentArray);

			[DispId(5)]
			void Navigate([In, MarshalAs(UnmanagedType.BStr)] string url);

			[DispId(7)]
			void GoBack();

			[DispId(8)]
			bool CanBack();

			[DispId(9)]
			void GoForward();

			[DispId(10)]
			bool CanForward();

			/// <summary>
			/// The tests expect that after this call no handler runs, even the ones still attached,
			/// and that removing them afterwards still works.
			/// </summary>
			[DispId(11)]
			void CloseEventSink();

			[DispId(15)]
			void FindInPage();

			[DispId(16)]
			bool CanExecuteCommand([In, MarshalAs(UnmanagedType.BStr)] string command);

			[DispId(17)]
			void ExecuteCommand([In, MarshalAs(UnmanagedType.BStr)] string command);

			[DispId(20)]
			void PageDown();

			[DispId(21)]
			bool CanPageDown();

			[DispId(22)]
			void ViewSource();

			[DispId(24)]
			void NavigateInPlace([In, MarshalAs(UnmanagedType.BStr)] string url);

			/// <summary>
			/// Declared as a method rather than a property, so callers write
			/// get_AmbientDLControl(); the tests expect 0x70.
			/// </summary>
			[DispId(-5512)]
			int get_AmbientDLControl();
		}

		/// <summary>
		/// The coclass interface: `new CIEBrowserCtl()` creates a CIEBrowserCtlClass.
		/// </summary>
		[ComImport, Guid("7A03440E-9612-45A5-8533-64F2C8BFB0F0"), CoClass(typeof(CIEBrowserCtlClass))]
		public interface CIEBrowserCtl : IIEBrowserCtl, _IIEBrowserCtlEvents_Event
		{
		}
	}
