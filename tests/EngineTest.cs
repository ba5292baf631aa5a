using UnityEngine;

// Every test starts on a fresh engine (its state is static, and tests run one at a time), with the same random numbers.
public abstract class EngineTest
{
	protected EngineTest()
	{
		// xUnit builds a new instance for each test, so this runs before every one.
		Host.Reset();
		Random.InitState(1);
	}
}
