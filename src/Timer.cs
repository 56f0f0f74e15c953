/*
 * Coroutine timer that calls timerHendler every timeMS milliseconds, up to count times. newTimer
 * has to set count before start does anything, and each Tick schedules the next. pause and stop
 * make the pending tick skip its callback and end the chain.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Timer : MonoBehaviour {

	public delegate void Func (Timer target);

	int counter = 0;
	bool _pause = false;

	int count;
	int timeMS;

	public Func timerHendler;


	public void newTimer(int _count, int _timeMS) {
		counter = 0;
		count = _count;
		timeMS = _timeMS;
	}
	public void start() {
		if (counter < count) {
			StartCoroutine(Tick(count, timeMS));
		}
	}

	public void stop() {
		// If a tick is pending, it drops counter to 0, so a later start runs the full count again.
		counter = 1;
		_pause = true;
	}

	IEnumerator Tick(int count, int timeMS)
		{   
		// Counted before waiting, so counter tracks ticks started.
		counter++;
		yield return new WaitForSeconds (timeMS / 1000f);
		if (!_pause) 
			{ 
			timerHendler(this);
			if (counter < count)
				{
				StartCoroutine (Tick(count, timeMS));
				}
			} 
		else 
			{
			// The skipped tick is undone and the flag cleared, so start resumes: with count 3, a
			// pause during tick 2 leaves counter at 1 and two more calls.
			counter--;
			_pause = false;
			}
		}

	public void pause()
		{
		_pause = true;
		}
}
