/*
 * Gives a GameObject private methods that console commands can reach by message, such as "Foo send
 * Eat apple" or "Foo send StartTurn", plus optional logging every frame and every second.
 */
using UnityEngine;

/// <summary>
/// This behaviour adds possibilities to monitor property changes into Console.Log and
/// enables functions to use by Console.Commandline.
/// </summary>
public class ConsoleFriendlyBehaviour : MonoBehaviour
{
	public bool consoleLogChanges = false;

	public bool turn = false;
	public bool tellTheTime = false;

	private float turnAngle = 0f;

	void Start()
	{
		if (tellTheTime)
			InvokeRepeating("TellTheTime", 0f, 1f);
	}

	private void TellTheTime()
	{
		Console.Log.Echo("It is now " + Time.time);
	}

	void Update()
	{
		if (consoleLogChanges)
		{
			// Logs on every frame while set, whether or not the position changed.
			Console.Log.Echo(transform.position.ToString("0.00"));
		}
		if (turn)
		{
			// turnAngle acts as degrees per second set by TurnBy, so 90 gives a quarter turn each
			// second.
			transform.Rotate(Vector3.up * turnAngle * Time.deltaTime);
		}
	}

	private void Hello()
	{
		Console.Log.Echo("Hi there! I'm " + name + ". I was tagged with " + tag + ".");
		Console.Log.Echo("I'm standing on " + transform.position.ToString() + " and looking " + transform.forward.ToString() + ".");
	}

	private void Eat(object food)
	{
		if (food.Equals(string.Empty))
			Console.Log.Echo("I don't know. What do you have to offer?");
		else
			Console.Log.Echo("I would love " + food + "!");
	}

	private void TurnBy(string angleAsString)
	{
		turnAngle = System.Convert.ToSingle(angleAsString);
	}

	private void StartTurn()
	{
		turn = true;
	}

	private void StopTurn()
	{
		turn = false;
	}
}
