/*
 * Observable countdown state for life regeneration: Tick records the life count and the time to
 * count from and switches to START, while Stop resets to COMPLETE and asks the injected Player to
 * add lives.
 */
using System;

public sealed class PlayerLifeTimer : ObservationSubject {
	public enum State {
		COMPLETE,
		START
	}

	private State state;
	// contains the life number that this timer is currently actively ticking
	private int currentLife;
	private DateTime time;

	[Inject]
	public Player player { get; set; }

	public PlayerLifeTimer () {
		this.state = State.COMPLETE;
		currentLife = 0;
	}

	public int GetLife() {
		return currentLife;
	}

	public void Tick(int life, DateTime dt) {
		this.currentLife = life;
		this.time = dt;
		this.state = State.START;

        Notify();
	}

	public DateTime GetTime() {
		return time;
	}

	public State GetState() {
		return state;
	}

	/// <summary>
	/// Player.Increaselife goes through AddLife, which always calls Tick, so the state returns to
	/// START right after this reset.
	/// </summary>
	public void Stop() {
		this.currentLife = 0;
		this.state = State.COMPLETE;
		player.Increaselife ();
	        
    }
        
}
