using UnityEngine;

// Every test starts on a fresh engine: the stand-in's state is static, and tests run one at a time.
public abstract class EngineTest
{
	protected EngineTest()
	{
		Host.Reset();
	}
}
