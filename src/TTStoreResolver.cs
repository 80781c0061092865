using UnityEngine;
using TabTale.RunnerCore.HollywoodRush;

using RSG;
