/*
 * Holds one shared instance per tutorial step, keyed by step name, and hands them out through
 * named accessors. The registry is built lazily on first use by any accessor or Reset, so step
 * constructors, which read localized text, run only then. Step rejects unknown names with an
 * exception. Reset clears each step's local DataStore flag.
 */
using drataVio.core;
using System;
using System.Collections.Generic;

namespace drataVio.tutorial
{
	class Tutorial
	{
		static bool _initialized;
		static Dictionary<string, ATutorialStep> _steps;

		static void Init()
		{
			if (_initialized)
			{
				return;
			}

			// Fourteen steps, keyed by each class's stepName. A duplicate name would make this
			// initializer throw ArgumentException.
			_steps = new Dictionary<string, ATutorialStep>
			{
				{GroupWarSectorSolo.stepName, new GroupWarSectorSolo()},
				{GroupWarSectorGrouped.stepName, new GroupWarSectorGrouped()},
				{ShopHint.stepName, new ShopHint()},
				{EnergyHint.stepName, new EnergyHint()},
				{NoGymHint.stepName, new NoGymHint()},
				{TrainingHint.stepName, new TrainingHint()},
				{OutpostHint.stepName, new OutpostHint()},
				{OutpostAvailableHint.stepName, new OutpostAvailableHint()},
				{ChurchReadyHint.stepName, new ChurchReadyHint()},
				{GroupNoChurchHint.stepName, new GroupNoChurchHint()},
				{PVPHint.stepName, new PVPHint()},
				{AvatarHint.stepName, new AvatarHint()},
				{BikeHint.stepName, new BikeHint()},
				{ProfileHint.stepName, new ProfileHint()}
			};

			// Set only after the dictionary is built, so a throwing constructor leaves the
			// registry to be rebuilt on the next call.
			_initialized = true;
		}

		static ATutorialStep Step(string stepName)
		{
			Init();

			if (!_steps.ContainsKey(stepName))
			{
				throw new Exception("illegal tutorial step called: " + stepName);
			}

			return _steps[stepName];
		}

		public static void Reset()
		{
			Init();
			// Only the local flags are deleted. Names still in Models.user.tutorial keep
			// IsCompleted returning true.
			foreach (var step in _steps)
			{
				DataStore.DeleteKey(step.Key);
			}
		}

		public static ATutorialStep GroupWarSectorSoloStep()
		{
			return Step(GroupWarSectorSolo.stepName);
		}

		public static ATutorialStep GroupWarSectorGroupedStep()
		{
			return Step(GroupWarSectorGrouped.stepName);
		}

		public static ATutorialStep ShopStep()
		{
			return Step(ShopHint.stepName);
		}

		public static ATutorialStep EnergyStep()
		{
			return Step(EnergyHint.stepName);
		}

		public static ATutorialStep NoGymStep()
		{
			return Step(NoGymHint.stepName);
		}

		public static ATutorialStep TrainingStep()
		{
			return Step(TrainingHint.stepName);
		}

		public static ATutorialStep OutpostStep()
		{
			return Step(OutpostHint.stepName);
		}

		public static ATutorialStep OutpostAvailableStep()
		{
			return Step(OutpostAvailableHint.stepName);
		}

		public static ATutorialStep ChurchReadyStep()
		{
			return Step(ChurchReadyHint.stepName);
		}

		public static ATutorialStep GroupNoChurchStep()
		{
			return Step(GroupNoChurchHint.stepName);
		}

		public static ATutorialStep PVPStep()
		{
			return Step(PVPHint.stepName);
		}

		public static ATutorialStep AvatarStep()
		{
			return Step(AvatarHint.stepName);
		}

		public static ATutorialStep BikeStep()
		{
			return Step(BikeHint.stepName);
		}

		public static ATutorialStep ProfileStep()
		{
			return Step(ProfileHint.stepName);
		}
	}
}
