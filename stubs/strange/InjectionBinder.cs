// Stand-in for StrangeIoC's injection binder and injector (library not available here): bindings by type,
// singletons, values, cross-context bindings, and [Inject]/[PostConstruct] injection.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace strange.extensions.injector.impl
{
    /// <summary>
    /// Thrown when an injection cannot be satisfied or a key is bound twice.
    /// </summary>
    public class InjectionException : Exception
    {
        public InjectionException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// One binding: a key type mapped to a concrete type, a singleton or a value.
    /// </summary>
    public class InjectionBinding
    {
        internal readonly InjectionBinder owner;
        internal Dictionary<Type, InjectionBinding> table;
        internal object instance;
        internal bool isValue;

        internal InjectionBinding(InjectionBinder owner, Type key, Dictionary<Type, InjectionBinding> table)
        {
            this.owner = owner;
            this.key = key;
            this.table = table;
        }

        public Type key { get; private set; }
        public Type concrete { get; private set; }
        public bool isSingleton { get; private set; }

        public InjectionBinding To<T>()
        {
            concrete = typeof(T);
            return this;
        }

        /// <summary>Hands out this instance; it is injected on first use unless the injector has injected it already.</summary>
        public InjectionBinding ToValue(object value)
        {
            instance = value;
            isValue = true;
            return this;
        }

        public InjectionBinding ToSingleton()
        {
            isSingleton = true;
            return this;
        }

        /// <summary>Moves the binding to the binder shared by all contexts. If another context already
        /// holds a cross-context binding for this key, that one is kept and this one is dropped.</summary>
        public InjectionBinding CrossContext()
        {
            if (table != null)
            {
                owner.MoveToCrossContext(this);
            }
            return this;
        }
    }

    /// <summary>
    /// Maps types to bindings and injects [Inject] members; reads its own bindings first, then the
    /// cross-context ones shared by every context.
    /// </summary>
    public class InjectionBinder
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, Plan> plans = new Dictionary<Type, Plan>();
        private static readonly ConditionalWeakTable<object, object> injected = new ConditionalWeakTable<object, object>();

        private readonly Dictionary<Type, InjectionBinding> bindings = new Dictionary<Type, InjectionBinding>();
        private readonly Dictionary<Type, InjectionBinding> crossContext;

        internal InjectionBinder(Dictionary<Type, InjectionBinding> crossContext)
        {
            this.crossContext = crossContext;
        }

        public InjectionBinding Bind<T>()
        {
            return Bind(typeof(T));
        }

        public InjectionBinding Bind(Type type)
        {
            InjectionBinding shared;
            if (bindings.ContainsKey(type) || (crossContext.TryGetValue(type, out shared) && shared.owner == this))
            {
                throw new InjectionException("Binding conflict: " + type + " is already bound (use ReBind to replace it).");
            }
            InjectionBinding binding = new InjectionBinding(this, type, bindings);
            bindings[type] = binding;
            return binding;
        }

        public InjectionBinding ReBind<T>()
        {
            Unbind(typeof(T));
            return Bind(typeof(T));
        }

        /// <summary>Removes this context's binding for the key, cross-context ones included.</summary>
        public void Unbind(Type type)
        {
            InjectionBinding shared;
            bindings.Remove(type);
            if (crossContext.TryGetValue(type, out shared) && shared.owner == this)
            {
                crossContext.Remove(type);
            }
        }

        public InjectionBinding GetBinding(Type type)
        {
            InjectionBinding binding;
            if (bindings.TryGetValue(type, out binding) || crossContext.TryGetValue(type, out binding))
            {
                return binding;
            }
            return null;
        }

        public T GetInstance<T>()
        {
            return (T)GetInstance(typeof(T));
        }

        public object GetInstance(Type type)
        {
            return Resolve(type, null);
        }

        /// <summary>Fills the target's [Inject] members from the bindings, then calls its [PostConstruct] methods.</summary>
        public void Inject(object target)
        {
            Inject(target, null);
        }

        /// <summary>As Inject; members whose type is a key of <paramref name="values"/> get that value instead.</summary>
        internal void Inject(object target, Dictionary<Type, object> values)
        {
            injected.AddOrUpdate(target, null);
            Plan plan = PlanFor(target.GetType());
            foreach (Point point in plan.points)
            {
                object value;
                if (values == null || !values.TryGetValue(point.type, out value))
                {
                    value = Resolve(point.type, target.GetType().Name + "." + point.member.Name);
                }
                PropertyInfo property = point.member as PropertyInfo;
                if (property != null)
                {
                    property.SetValue(target, value);
                }
                else
                {
                    ((FieldInfo)point.member).SetValue(target, value);
                }
            }
            foreach (MethodInfo method in plan.postConstructs)
            {
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        internal void MoveToCrossContext(InjectionBinding binding)
        {
            InjectionBinding existing;
            Type key = binding.key;
            binding.table.Remove(key);
            if (crossContext.TryGetValue(key, out existing) && existing.owner != this)
            {
                binding.table = null;
                return;
            }
            crossContext[key] = binding;
            binding.table = crossContext;
        }

        private object Resolve(Type type, string injectee)
        {
            InjectionBinding binding = GetBinding(type);
            if (binding == null)
            {
                throw new InjectionException("No binding for " + type + (injectee != null ? ", needed by " + injectee : "") + ".");
            }
            if (binding.isValue)
            {
                object done;
                if (binding.instance != null && !injected.TryGetValue(binding.instance, out done))
                {
                    Inject(binding.instance);
                }
                return binding.instance;
            }
            if (binding.isSingleton && binding.instance != null)
            {
                return binding.instance;
            }
            object instance = Activator.CreateInstance(binding.concrete ?? binding.key, true);
            if (binding.isSingleton)
            {
                binding.instance = instance;
            }
            Inject(instance);
            return instance;
        }

        private static Plan PlanFor(Type type)
        {
            Plan plan;
            if (plans.TryGetValue(type, out plan))
            {
                return plan;
            }
            plan = new Plan();
            HashSet<string> seen = new HashSet<string>();
            HashSet<string> seenMethods = new HashSet<string>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MemberInfo member in t.GetMembers(Members))
                {
                    if (!(member is PropertyInfo || member is FieldInfo))
                    {
                        continue;
                    }
                    if (member.IsDefined(typeof(InjectAttribute), false) && seen.Add(member.Name))
                    {
                        PropertyInfo property = member as PropertyInfo;
                        Type memberType = property != null ? property.PropertyType : ((FieldInfo)member).FieldType;
                        plan.points.Add(new Point { member = member, type = memberType });
                    }
                }
                foreach (MethodInfo method in t.GetMethods(Members))
                {
                    if (method.IsDefined(typeof(PostConstructAttribute), false) && seenMethods.Add(method.Name))
                    {
                        plan.postConstructs.Add(method);
                    }
                }
            }
            plans[type] = plan;
            return plan;
        }

        /// <summary>
        /// The injection points and post-construct methods of one type.
        /// </summary>
        private sealed class Plan
        {
            public readonly List<Point> points = new List<Point>();
            public readonly List<MethodInfo> postConstructs = new List<MethodInfo>();
        }

        /// <summary>
        /// One [Inject] member.
        /// </summary>
        private sealed class Point
        {
            public MemberInfo member;
            public Type type;
        }
    }
}
