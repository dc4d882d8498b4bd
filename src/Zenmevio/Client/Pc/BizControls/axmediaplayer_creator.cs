/*
 * Creates Windows Media Player ActiveX controls, adds them to an owner control and reports each
 * result to a caller-supplied callback. A single shared instance holds a job queue and a startup
 * flag. Until one player has been created, requests are queued and handled on GlobalTimer ticks.
 * After the first success the flag is set, the tick handler is unregistered, and later requests
 * are created at once on the caller's thread. The callback gets null in place of the player when
 * creation fails or the owner has no handle or is disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc.BizControls
{
    public class axmediaplayer_creator
    {
	private static axmediaplayer_creator ms_inst = new axmediaplayer_creator();
	/// <summary>
	/// Becomes true only after a timer tick has created at least one player; from then on requests
	/// bypass the queue.
	/// </summary>
	private bool m_ax_startuped = false;
	private readonly object m_ax_startuped_lock = new object();
	/// <summary>
	/// The queue object also serves as the lock for itself.
	/// </summary>
	private Queue<create_job> m_job_queue = new Queue<create_job>();

	private axmediaplayer_creator() { }

	public static axmediaplayer_creator instance
	{
	    get { return ms_inst; }
	}

	/// <summary>
	/// Builds the player only when the owner has a handle and is not disposed. It calls proc
	/// exactly once in every case, including after a caught exception, passing the player only on
	/// success and null otherwise, and returns whether creation succeeded.
	/// </summary>
	private bool sync_create_player(Control owner,
		create_player_callback_proc proc,
		Object context)
	{
	    AxWMPLib.AxWindowsMediaPlayer ax_player = null;
	    bool succeeded = false;
	    try
	    {
		if (owner.IsHandleCreated && !owner.IsDisposed)
		{
		    ax_player = new AxWMPLib.AxWindowsMediaPlayer();
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(owner.GetType());
		    ((System.ComponentModel.ISupportInitialize)(ax_player)).BeginInit();
		    ax_player.Enabled = true;
		    ax_player.Visible = false;
		    ax_player.Name = "axWindowsMediaPlayer";
		    // The saved ActiveX state is looked up in the resources of the owner's type, so the
		    // owner's class decides which state is loaded.
		    ax_player.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWindowsMediaPlayer.OcxState")));
		    ax_player.TabIndex = owner.Controls.Count;
		    owner.Controls.Add(ax_player);
		    ((System.ComponentModel.ISupportInitialize)(ax_player)).EndInit();

		    succeeded = true;
		}
	    }
	    catch (Exception e)
	    {
		ClientLogger.WriteException("Failed to create Media Player component.", e);
	    }
	    proc(owner, succeeded ? ax_player : null, context);
	    return succeeded;
	}

	private void on_timer_tick(object sender, EventArgs e)
	{
	    bool has_succeeded = false;
	    create_job one_job;
	    lock (m_job_queue)
	    {
		// Each tick drains the whole queue and runs every callback while the queue lock is held;
		// failed jobs are not requeued, since their callbacks already received null.
		while (0 < m_job_queue.Count)
		{
		    one_job = m_job_queue.Dequeue();
		    if (sync_create_player(one_job.owner,
				one_job.proc, one_job.context) == true)
		    {
			has_succeeded = true;
		    }
		}
	    }
	    // One success in the batch is enough to mark startup done and stop the ticks; if every job
	    // failed, the handler stays registered.
	    if (has_succeeded)
	    {
		lock (m_ax_startuped_lock)
		{
		    m_ax_startuped = true;
		}
		GlobalTimer.Unregister(on_timer_tick);
	    }
	}

	private void add_job(create_job job)
	{
	    lock (m_job_queue)
	    {
		m_job_queue.Enqueue(job);
		// Registers the tick handler only when the queue goes from empty to one job, since each
		// tick empties the whole queue.
		if (m_job_queue.Count == 1)
		{
		    GlobalTimer.Register(on_timer_tick, 5);
		}
	    }
	}

	public void create_player(Control owner, 
		create_player_callback_proc proc,
		Object context)
	{
	    if (owner == null || proc == null)
	    {
		throw new ArgumentNullException("owner or proc");
	    }
	    if (!m_ax_startuped)
	    {
		lock (m_ax_startuped_lock)
		{
		    // Rechecked under the same lock that on_timer_tick takes before it sets the flag.
		    // Without this, a job could be queued after the timer was unregistered and would never
		    // be processed.
		    if (!m_ax_startuped)
		    {
			create_job job = 
			    new create_job(owner, proc, context);
			add_job(job);
		    }
		    else
		    {
			sync_create_player(owner, proc, context);
		    }
		}
	    }
	    else
	    {
		sync_create_player(owner, proc, context);
	    }
	}

	public delegate void create_player_callback_proc(
		Control owner,
		AxWMPLib.AxWindowsMediaPlayer axplayer,
		Object context);

	private class create_job
	{
	    public Control owner;
	    public create_player_callback_proc proc;
	    public Object context;

	    public create_job(Control owner,
		    create_player_callback_proc proc,
		    Object context)
	    {
		this.owner = owner;
		this.proc = proc;
		this.context = context;
	    }
	}
    }
}
