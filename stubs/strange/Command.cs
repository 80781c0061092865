// Stand-in for StrangeIoC's commands and signal command binder (library not available here): a bound signal's
// every Dispatch creates, injects (payload values by type) and executes new commands.
using System;
using System.Collections.Generic;
using strange.extensions.injector.impl;
using strange.extensions.signal.impl;

namespace strange.extensions.command.impl
{
    /// <summary>
    /// A unit of work run on a signal's Dispatch.
    /// </summary>
    public class Command
    {
        public InjectionBinder injectionBinder { get; set; }
        public CommandBinder commandBinder { get; set; }

        public virtual void Execute()
        {
        }
    }

    /// <summary>
    /// The commands bound to one signal type.
    /// </summary>
    public class CommandBinding
    {
        internal readonly List<Type> commands = new List<Type>();

        public CommandBinding To<T>() where T : Command
        {
            commands.Add(typeof(T));
            return this;
        }
    }

    /// <summary>
    /// Binds signal types to commands. The signal's injection binding is made a singleton (bound if missing), so the
    /// instance the injector hands out is the one that triggers the commands.
    /// </summary>
    public class CommandBinder
    {
        private readonly InjectionBinder injectionBinder;
        private readonly Dictionary<Type, CommandBinding> bindings = new Dictionary<Type, CommandBinding>();
        private readonly List<KeyValuePair<BaseSignal, Action<object[]>>> hooks = new List<KeyValuePair<BaseSignal, Action<object[]>>>();

        internal CommandBinder(InjectionBinder injectionBinder)
        {
            this.injectionBinder = injectionBinder;
        }

        public CommandBinding Bind<T>() where T : BaseSignal
        {
            return Bind(typeof(T));
        }

        public CommandBinding Bind(Type signalType)
        {
            CommandBinding binding;
            if (bindings.TryGetValue(signalType, out binding))
            {
                return binding;
            }
            InjectionBinding signalBinding = injectionBinder.GetBinding(signalType) ?? injectionBinder.Bind(signalType);
            if (!signalBinding.isValue)
            {
                signalBinding.ToSingleton();
            }
            BaseSignal signal = (BaseSignal)injectionBinder.GetInstance(signalType);
            binding = new CommandBinding();
            bindings[signalType] = binding;
            Type[] types = signal.GetTypes();
            Action<object[]> hook = args => Run(binding, types, args);
            signal.AddCommandListener(hook);
            hooks.Add(new KeyValuePair<BaseSignal, Action<object[]>>(signal, hook));
            return binding;
        }

        /// <summary>Detaches every binding from its signal (the context is going away).</summary>
        internal void UnbindAll()
        {
            foreach (KeyValuePair<BaseSignal, Action<object[]>> hook in hooks)
            {
                hook.Key.RemoveCommandListener(hook.Value);
            }
            hooks.Clear();
            bindings.Clear();
        }

        private void Run(CommandBinding binding, Type[] types, object[] args)
        {
            Dictionary<Type, object> values = new Dictionary<Type, object>();
            for (int i = 0; i < types.Length; i++)
            {
                values[types[i]] = args[i];
            }
            foreach (Type commandType in binding.commands.ToArray())
            {
                Command command = (Command)Activator.CreateInstance(commandType, true);
                command.injectionBinder = injectionBinder;
                command.commandBinder = this;
                injectionBinder.Inject(command, values);
                command.Execute();
            }
        }
    }
}
