/*
 * Connects the browser control's COM events to .NET delegates. The coclass declared at the end
 * exposes the control's methods and declares its events as extern. The event provider wraps the
 * control's connection point container and looks up the connection point lazily, when the first
 * handler is added. It advises one sink helper per added handler. Each sink implements the event
 * interface and passes a call to its single non-null delegate. All sinks are kept in one list
 * under a lock on the provider; the connection point is released when that list empties or on
 * Dispose, and the next add starts over.
 */
using System;
using System.Collections;
using System.Threading;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace IEBrowser
	{
		#region Helper classes for connection point container

		/// <summary>
		/// With ClassInterfaceType.None no class interface is generated, so COM sees the sink only
		/// through the interfaces it implements, here _IIEBrowserCtlEvents.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public sealed class _IIEBrowserCtlEvents_SinkHelper : _IIEBrowserCtlEvents
		{
			/// <summary>
			/// One public delegate field per event, ten in all, written directly by the provider.
			/// Each add_ sets exactly one of them right after advising, so a sink answers one event
			/// and ignores calls for the other nine.
			/// </summary>
			public _IIEBrowserCtlEvents_SpaceToNextDocumentEventHandler m_SpaceToNextDocumentDelegate = null;
			public _IIEBrowserCtlEvents_ContextMenuDisplayEventHandler m_ContextMenuDisplayDelegate = null;
			public _IIEBrowserCtlEvents_AppCommandEventHandler m_AppCommandDelegate = null;
			public _IIEBrowserCtlEvents_DebugMessageEventHandler m_DebugMessageDelegate = null;
			public _IIEBrowserCtlEvents_TitleChangeEventHandler m_TitleChangeDelegate = null;
			public _IIEBrowserCtlEvents_AfterShowHTMLEventHandler m_AfterShowHTMLDelegate = null;
			public _IIEBrowserCtlEvents_BeforeNavigateEventHandler m_BeforeNavigateDelegate = null;
			public _IIEBrowserCtlEvents_StatusTextChangeEventHandler m_StatusTextChangeDelegate = null;
			public _IIEBrowserCtlEvents_NavigateCompleteEventHandler m_NavigateCompleteDelegate = null;
			public _IIEBrowserCtlEvents_KeyDownEventHandler m_KeyDownDelegate = null;
			/// <summary>
			/// Cookie that Advise writes through its out parameter; it is zero until then. remove_
			/// and Dispose pass it back to Unadvise to disconnect this sink.
			/// </summary>
			public int m_dwCookie = 0;

			/// <summary>
			/// Each event method below passes its arguments unchanged to the matching delegate when
			/// one is set and otherwise returns without effect, so the connection point can call
			/// any method on any sink.
			/// </summary>
			public void SpaceToNextDocument()
			{
				if (m_SpaceToNextDocumentDelegate != null)
					m_SpaceToNextDocumentDelegate();
			}

			/// <summary>
			/// Coordinates are passed through exactly as the control reports them; no conversion
			/// happens here.
			/// </summary>
			public void ContextMenuDisplay(int x, int y)
			{
				if (m_ContextMenuDisplayDelegate != null)
					m_ContextMenuDisplayDelegate(x, y);
			}

			public void AppCommand(int command)
			{
				if (m_AppCommandDelegate != null)
					m_AppCommandDelegate(command);
			}

			public void DebugMessage(string message)
			{
				if (m_DebugMessageDelegate != null)
					m_DebugMessageDelegate(message);
			}

			public void TitleChange(string title)
			{
				if (m_TitleChangeDelegate != null)
					m_TitleChangeDelegate(title);
			}

			public void AfterShowHTML()
			{
				if (m_AfterShowHTMLDelegate != null)
					m_AfterShowHTMLDelegate();
			}

			public void BeforeNavigate(string url)
			{
				if (m_BeforeNavigateDelegate != null)
					m_BeforeNavigateDelegate(url);
			}

			public void StatusTextChange(string text)
			{
				if (m_StatusTextChangeDelegate != null)
					m_StatusTextChangeDelegate(text);
			}

			public void NavigateComplete(object document, string url)
			{
				if (m_NavigateCompleteDelegate != null)
					m_NavigateCompleteDelegate(document, url);
			}

			public void KeyDown(int key)
			{
				if (m_KeyDownDelegate != null)
					m_KeyDownDelegate(key);
			}

			/// <summary>
			/// Internal, so only this assembly creates sinks. A new sink holds no handler and a
			/// zero cookie until the provider advises it.
			/// </summary>
			internal _IIEBrowserCtlEvents_SinkHelper()
			{
				m_dwCookie = 0;
				m_SpaceToNextDocumentDelegate = null;
				m_ContextMenuDisplayDelegate = null;
				m_AppCommandDelegate = null;
				m_DebugMessageDelegate = null;
				m_TitleChangeDelegate = null;
				m_AfterShowHTMLDelegate = null;
				m_BeforeNavigateDelegate = null;
				m_StatusTextChangeDelegate = null;
				m_NavigateCompleteDelegate = null;
				m_KeyDownDelegate = null;
			}
		}
		/// <summary>
		/// Keeps one advised sink per added handler. Every add_, remove_ and Dispose holds a
		/// Monitor lock on this instance, so they run one at a time over the list and the
		/// connection point.
		/// </summary>
		internal sealed class _IIEBrowserCtlEvents_EventProvider : _IIEBrowserCtlEvents_Event, IDisposable
		{
			/// <summary>
			/// Set once by the constructor and kept for the provider's lifetime. Init asks it for
			/// the connection point again each time the previous one has been released.
			/// </summary>
			private System.Runtime.InteropServices.UCOMIConnectionPointContainer m_ConnectionPointContainer;
			/// <summary>
			/// Sinks currently advised, in the order they were added. It is null before the first
			/// add_ and again after the last sink is removed or Dispose runs.
			/// </summary>
			private ArrayList m_aEventSinkHelpers;
			/// <summary>
			/// Null means not connected; every add_ tests it to decide whether Init must run first.
			/// </summary>
			System.Runtime.InteropServices.UCOMIConnectionPoint m_ConnectionPoint;

			/// <summary>
			/// Looks up the connection point for the event interface identified by the GUID below
			/// and starts an empty sink list. It is called only from add_ methods, while the lock
			/// is held.
			/// </summary>
			private void Init()
			{
				Guid tmpGuid = new Guid(new byte[] { 0x46, 0x02, 0x73, 0xA6, 0xD8, 0x5B, 0xC3, 0x49, 0x97, 0xD0, 0x9D, 0x1F, 0xDE, 0x30, 0xFA, 0x79 });

				// The list is created only after the lookup returns, so a lookup that throws
				// leaves the provider unconnected and the next add_ runs Init again.
				m_ConnectionPointContainer.FindConnectionPoint(ref tmpGuid, out m_ConnectionPoint);
				m_aEventSinkHelpers = new ArrayList();
			}

			/// <summary>
			/// Connects on first use, then advises a new sink dedicated to this handler and records
			/// it. Example: two calls with the same handler produce two sinks with two cookies, so
			/// the handler runs twice per event until it has been removed twice.
			/// </summary>
			public void add_SpaceToNextDocument(_IIEBrowserCtlEvents_SpaceToNextDocumentEventHandler handler)
			{
				// The lock on this instance is shared by every add_, remove_ and Dispose. finally
				// releases it even when Init or Advise throws.
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
						Init();
				
					// A fresh sink per handler gives each handler its own cookie, so removing one
					// handler never disturbs the others.
					_IIEBrowserCtlEvents_SinkHelper sinkHelper = new _IIEBrowserCtlEvents_SinkHelper();
					// Advise runs before the handler is stored, but the sink cannot fire in
					// between because its delegate field is still null, and the Invoke methods
					// check for that.
					// The cookie is the only key Unadvise accepts, so it must be kept on the sink
					// that was advised.
					m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
					sinkHelper.m_SpaceToNextDocumentDelegate = handler;
					// The sink is listed only after Advise returns. A sink whose Advise threw is
					// therefore never listed and never passed to Unadvise.
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			/// <summary>
			/// Undoes one add_SpaceToNextDocument for the given handler. A handler that was never
			/// added leaves everything unchanged.
			/// </summary>
			public void remove_SpaceToNextDocument(_IIEBrowserCtlEvents_SpaceToNextDocumentEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					// Each add_ call advises a separate sink, so removal looks for the first sink
					// whose delegate of this event equals the handler; a handler added twice needs
					// two removals. Sinks for other events are skipped because their field for
					// this event is null. Before the first add_ and after the last remove_ the list
					// is null, and nothing is removed.
					int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
					// count is taken before RemoveAt, and the loop breaks right after a removal,
					// so the old bound is never used to index the shortened list.
					for (int i = 0; i < count; i++)
					{
						_IIEBrowserCtlEvents_SinkHelper sinkHelper = (_IIEBrowserCtlEvents_SinkHelper)m_aEventSinkHelpers[i];
						// Delegate.Equals compares target and method, so a delegate built
						// separately from the same instance method matches the one stored at add
						// time.
						if (sinkHelper.m_SpaceToNextDocumentDelegate != null && sinkHelper.m_SpaceToNextDocumentDelegate.Equals(handler))
						{
							// The sink leaves the list before Unadvise runs. If Unadvise throws,
							// the sink is already gone from the list and finally still releases
							// the lock.
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							// count is the list size before this removal, so 1 means no sink
							// remains for any of the ten events. Example: sinks A (TitleChange)
							// and B (KeyDown); removing A's handler sees count 2 and keeps the
							// connection point, and removing B's handler then sees count 1 and
							// releases it.
							if (count == 1)
							{
								// Releasing the connection point reference and nulling both fields
								// returns the provider to its unconnected state, so the next add_
								// calls Init for a new list and connection point.
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			/// <summary>
			/// Same steps as add_SpaceToNextDocument; only the ContextMenuDisplay field of the new
			/// sink is set.
			/// </summary>
			public void add_ContextMenuDisplay(_IIEBrowserCtlEvents_ContextMenuDisplayEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
						Init();
				
					_IIEBrowserCtlEvents_SinkHelper sinkHelper = new _IIEBrowserCtlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
					sinkHelper.m_ContextMenuDisplayDelegate = handler;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			/// <summary>
			/// Matches only on the ContextMenuDisplay field, so sinks advised for other events are
			/// skipped even if they hold the same target method.
			/// </summary>
			public void remove_ContextMenuDisplay(_IIEBrowserCtlEvents_ContextMenuDisplayEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						_IIEBrowserCtlEvents_SinkHelper sinkHelper = (_IIEBrowserCtlEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_ContextMenuDisplayDelegate != null && sinkHelper.m_ContextMenuDisplayDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			/// <summary>
			/// Same lazy connect, advise and record sequence, with the handler stored in the
			/// AppCommand field.
			/// </summary>
			public void add_AppCommand(_IIEBrowserCtlEvents_AppCommandEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
						Init();
				
					_IIEBrowserCtlEvents_SinkHelper sinkHelper = new _IIEBrowserCtlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
					sinkHelper.m_AppCommandDelegate = handler;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			/// <summary>
			/// Removes at most one sink per call, the earliest one added for this handler.
			/// </summary>
			public void remove_AppCommand(_IIEBrowserCtlEvents_AppCommandEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						_IIEBrowserCtlEvents_SinkHelper sinkHelper = (_IIEBrowserCtlEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_AppCommandDelegate != null && sinkHelper.m_AppCommandDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			/// <summary>
			/// Same pattern; the sink will forward only DebugMessage calls.
			/// </summary>
			public void add_DebugMessage(_IIEBrowserCtlEvents_DebugMessageEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
						Init();
				
					_IIEBrowserCtlEvents_SinkHelper sinkHelper = new _IIEBrowserCtlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
					sinkHelper.m_DebugMessageDelegate = handler;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			public void remove_DebugMessage(_IIEBrowserCtlEvents_DebugMessageEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						_IIEBrowserCtlEvents_SinkHelper sinkHelper = (_IIEBrowserCtlEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_DebugMessageDelegate != null && sinkHelper.m_DebugMessageDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			/// <summary>
			/// Same pattern; the sink will forward only TitleChange calls.
			/// </summary>
			public void add_TitleChange(_IIEBrowserCtlEvents_TitleChangeEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
						Init();
				
					_IIEBrowserCtlEvents_SinkHelper sinkHelper = new _IIEBrowserCtlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
					sinkHelper.m_TitleChangeDelegate = handler;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			/// <summary>
			/// Like the other remove_ methods, this can release the connection point when it
			/// removes the last sink of any event.
			/// </summary>
			public void remove_TitleChange(_IIEBrowserCtlEvents_TitleChangeEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						_IIEBrowserCtlEvents_SinkHelper sinkHelper = (_IIEBrowserCtlEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_TitleChangeDelegate != null && sinkHelper.m_TitleChangeDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			/// <summary>
			/// Same pattern; the sink will forward only AfterShowHTML calls.
			/// </summary>
			public void add_AfterShowHTML(_IIEBrowserCtlEvents_AfterShowHTMLEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
						Init();
				
					_IIEBrowserCtlEvents_SinkHelper sinkHelper = new _IIEBrowserCtlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
					sinkHelper.m_AfterShowHTMLDelegate = handler;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			public void remove_AfterShowHTML(_IIEBrowserCtlEvents_AfterShowHTMLEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						_IIEBrowserCtlEvents_SinkHelper sinkHelper = (_IIEBrowserCtlEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_AfterShowHTMLDelegate != null && sinkHelper.m_AfterShowHTMLDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			/// <summary>
			/// Same pattern; the sink will forward only BeforeNavigate calls, receiving the URL
			/// string unchanged.
			/// </summary>
			public void add_BeforeNavigate(_IIEBrowserCtlEvents_BeforeNavigateEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
						Init();
				
					_IIEBrowserCtlEvents_SinkHelper sinkHelper = new _IIEBrowserCtlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
					sinkHelper.m_BeforeNavigateDelegate = handler;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			public void remove_BeforeNavigate(_IIEBrowserCtlEvents_BeforeNavigateEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						_IIEBrowserCtlEvents_SinkHelper sinkHelper = (_IIEBrowserCtlEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_BeforeNavigateDelegate != null && sinkHelper.m_BeforeNavigateDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			/// <summary>
			/// Same pattern; the sink will forward only StatusTextChange calls.
			/// </summary>
			public void add_StatusTextChange(_IIEBrowserCtlEvents_StatusTextChangeEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
						Init();
				
					_IIEBrowserCtlEvents_SinkHelper sinkHelper = new _IIEBrowserCtlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
					sinkHelper.m_StatusTextChangeDelegate = handler;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			public void remove_StatusTextChange(_IIEBrowserCtlEvents_StatusTextChangeEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						_IIEBrowserCtlEvents_SinkHelper sinkHelper = (_IIEBrowserCtlEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_StatusTextChangeDelegate != null && sinkHelper.m_StatusTextChangeDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			/// <summary>
			/// Same pattern; the sink will forward NavigateComplete calls, passing the document
			/// object and URL through as received.
			/// </summary>
			public void add_NavigateComplete(_IIEBrowserCtlEvents_NavigateCompleteEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
						Init();
				
					_IIEBrowserCtlEvents_SinkHelper sinkHelper = new _IIEBrowserCtlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
					sinkHelper.m_NavigateCompleteDelegate = handler;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			public void remove_NavigateComplete(_IIEBrowserCtlEvents_NavigateCompleteEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						_IIEBrowserCtlEvents_SinkHelper sinkHelper = (_IIEBrowserCtlEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_NavigateCompleteDelegate != null && sinkHelper.m_NavigateCompleteDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			/// <summary>
			/// Same pattern; the sink will forward only KeyDown calls with the key code as an int.
			/// </summary>
			public void add_KeyDown(_IIEBrowserCtlEvents_KeyDownEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
						Init();
				
					_IIEBrowserCtlEvents_SinkHelper sinkHelper = new _IIEBrowserCtlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
					sinkHelper.m_KeyDownDelegate = handler;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			/// <summary>
			/// Last of the ten remove_ methods; all of them share the same list, cookie handling
			/// and release rule.
			/// </summary>
			public void remove_KeyDown(_IIEBrowserCtlEvents_KeyDownEventHandler handler)
			{
				Monitor.Enter(this);
				try
				{
					int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						_IIEBrowserCtlEvents_SinkHelper sinkHelper = (_IIEBrowserCtlEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_KeyDownDelegate != null && sinkHelper.m_KeyDownDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			/// <summary>
			/// Explicit implementations of _IIEBrowserCtlEvents_Event: += and -= through the
			/// interface go to the matching add_ and remove_ methods, so each subscription becomes
			/// one advised sink.
			/// </summary>
			event _IIEBrowserCtlEvents_SpaceToNextDocumentEventHandler _IIEBrowserCtlEvents_Event.SpaceToNextDocument
			{
				add { add_SpaceToNextDocument(value); }
				remove { remove_SpaceToNextDocument(value); }
			}

			event _IIEBrowserCtlEvents_ContextMenuDisplayEventHandler _IIEBrowserCtlEvents_Event.ContextMenuDisplay
			{
				add { add_ContextMenuDisplay(value); }
				remove { remove_ContextMenuDisplay(value); }
			}

			event _IIEBrowserCtlEvents_AppCommandEventHandler _IIEBrowserCtlEvents_Event.AppCommand
			{
				add { add_AppCommand(value); }
				remove { remove_AppCommand(value); }
			}

			event _IIEBrowserCtlEvents_DebugMessageEventHandler _IIEBrowserCtlEvents_Event.DebugMessage
			{
				add { add_DebugMessage(value); }
				remove { remove_DebugMessage(value); }
			}

			event _IIEBrowserCtlEvents_TitleChangeEventHandler _IIEBrowserCtlEvents_Event.TitleChange
			{
				add { add_TitleChange(value); }
				remove { remove_TitleChange(value); }
			}

			event _IIEBrowserCtlEvents_AfterShowHTMLEventHandler _IIEBrowserCtlEvents_Event.AfterShowHTML
			{
				add { add_AfterShowHTML(value); }
				remove { remove_AfterShowHTML(value); }
			}

			event _IIEBrowserCtlEvents_BeforeNavigateEventHandler _IIEBrowserCtlEvents_Event.BeforeNavigate
			{
				add { add_BeforeNavigate(value); }
				remove { remove_BeforeNavigate(value); }
			}

			event _IIEBrowserCtlEvents_StatusTextChangeEventHandler _IIEBrowserCtlEvents_Event.StatusTextChange
			{
				add { add_StatusTextChange(value); }
				remove { remove_StatusTextChange(value); }
			}

			event _IIEBrowserCtlEvents_NavigateCompleteEventHandler _IIEBrowserCtlEvents_Event.NavigateComplete
			{
				add { add_NavigateComplete(value); }
				remove { remove_NavigateComplete(value); }
			}

			event _IIEBrowserCtlEvents_KeyDownEventHandler _IIEBrowserCtlEvents_Event.KeyDown
			{
				add { add_KeyDown(value); }
				remove { remove_KeyDown(value); }
			}

			/// <summary>
			/// Only stores the container, cast to the connection point container interface; an
			/// object that does not implement it makes this cast throw. No connection is made until
			/// the first add_.
			/// </summary>
			public _IIEBrowserCtlEvents_EventProvider(object connectionPointContainer)
			{
				m_ConnectionPointContainer = (System.Runtime.InteropServices.UCOMIConnectionPointContainer)connectionPointContainer;
			}

			/// <summary>
			/// Unadvises the sinks that are still registered and releases the connection point;
			/// a later add_ looks it up again.
			/// </summary>
			public void Dispose()
			{
				// Taken so that Dispose cannot run while an add_ or remove_ is changing the list
				// or the connection point.
				Monitor.Enter(this);
				try
				{
					// Runs only while connected, so a second Dispose, or one before any add_,
					// skips the cleanup.
					if (m_ConnectionPoint != null)
					{
						// Unadvises each remaining sink by its own cookie; the list itself is
						// dropped afterwards rather than cleared.
						foreach (_IIEBrowserCtlEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
				// Runs after the lock is released, and only when the cleanup above did not throw.
				System.GC.SuppressFinalize(this);
			}
		}

		#endregion


		#region TypeLibrary Instantiation

		/// <summary>
		/// Managed declaration of the COM class with the CLSID given in Guid. ComImport makes
		/// creating this class create the COM object, FCanCreate marks it as creatable, and
		/// ComSourceInterfaces names _IIEBrowserCtlEvents as the interface whose events it raises.
		/// </summary>
		[ComImport, Guid("D23ABBAD-EC3F-4DF5-9E82-6A17A0D4F0CE"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces(typeof(_IIEBrowserCtlEvents))]
			public class CIEBrowserCtlClass : IIEBrowserCtl, CIEBrowserCtl, _IIEBrowserCtlEvents_Event
			{
				/// <summary>
				/// Every member is extern with a runtime-supplied body, so each call goes to the
				/// underlying COM object. DispId records the member's dispatch id, and string
				/// parameters are marshalled as BSTRs passed in only.
				/// </summary>
				[DispId(1)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern void ShowHTML([In, MarshalAs(UnmanagedType.BStr)] string html);

				[DispId(3)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern void FindTextW([In, MarshalAs(UnmanagedType.BStr)] string text);

				/// <summary>
				/// The object parameter is marshalled as a VARIANT (UnmanagedType.Struct), so
				/// whatever is passed must be convertible to a VARIANT.
				/// </summary>
				[DispId(4)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern void HighlightTextFragments([In, MarshalAs(UnmanagedType.Struct)] object fragmentArray);

				[DispId(5)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern void Navigate([In, MarshalAs(UnmanagedType.BStr)] string url);

				[DispId(7)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern void GoBack();

				/// <summary>
				/// The bool result is converted by the runtime from the COM return value; it is not
				/// computed here.
				/// </summary>
				[DispId(8)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern bool CanBack();

				[DispId(9)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern void GoForward();

				[DispId(10)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern bool CanForward();

				[DispId(11)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern void CloseEventSink();

				[DispId(15)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern void FindInPage();

				[DispId(16)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern bool CanExecuteCommand([In, MarshalAs(UnmanagedType.BStr)] string command);

				[DispId(17)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern void ExecuteCommand([In, MarshalAs(UnmanagedType.BStr)] string command);

				[DispId(20)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern void PageDown();

				[DispId(21)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern bool CanPageDown();

				[DispId(22)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern void ViewSource();

				[DispId(24)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern void NavigateInPlace([In, MarshalAs(UnmanagedType.BStr)] string url);

				/// <summary>
				/// Declared as a plain method named get_AmbientDLControl, so C# callers call it
				/// rather than read a property.
				/// </summary>
				[DispId(-5512)]
				[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
				public virtual extern int get_AmbientDLControl();

				/// <summary>
				/// The events are extern as well and have no accessor bodies here.
				/// ComSourceInterfaces ties them to _IIEBrowserCtlEvents, the interface the
				/// provider's sinks implement.
				/// </summary>
				public virtual extern event _IIEBrowserCtlEvents_SpaceToNextDocumentEventHandler SpaceToNextDocument;

				public virtual extern event _IIEBrowserCtlEvents_ContextMenuDisplayEventHandler ContextMenuDisplay;

				public virtual extern event _IIEBrowserCtlEvents_AppCommandEventHandler AppCommand;

				public virtual extern event _IIEBrowserCtlEvents_DebugMessageEventHandler DebugMessage;

				public virtual extern event _IIEBrowserCtlEvents_TitleChangeEventHandler TitleChange;

				public virtual extern event _IIEBrowserCtlEvents_AfterShowHTMLEventHandler AfterShowHTML;

				public virtual extern event _IIEBrowserCtlEvents_BeforeNavigateEventHandler BeforeNavigate;

				public virtual extern event _IIEBrowserCtlEvents_StatusTextChangeEventHandler StatusTextChange;

				public virtual extern event _IIEBrowserCtlEvents_NavigateCompleteEventHandler NavigateComplete;

				public virtual extern event _IIEBrowserCtlEvents_KeyDownEventHandler KeyDown;

			}

		#endregion

	}
