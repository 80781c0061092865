using UnityEngine;
using Stores;
using TabTale.Plugins;
using TabTale.CoreImpl;
using TabTale.RunnerCore.HollywoodRush;

using Icy;
using Icy.Inject;
using Icy.Plugins;
using Icy.Plugins.Device;
using Icy.Plugins.Transactions;
using Icy.Plugins.Transactions.Api;
using RSG;
