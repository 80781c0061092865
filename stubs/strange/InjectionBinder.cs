// Stand-in for StrangeIoC's injection binder and injector (library not available here): bindings by type and name,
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
    /// One binding: a key type (and name) mapped to a concrete type, a singleton or a value.
    /// </summary>
    public class InjectionBinding
    {
        internal readonly InjectionBinder owner;
        internal Dictionary<(Type, object), InjectionBinding> table;
        internal object instance;
        internal bool isValue;

        internal InjectionBinding(InjectionBinder owner, Type key, Dictionary<(Type, object), InjectionBinding> table)
        {
            this.owner = owner;
            this.key = key;
            this.table = table;
        }

        public Type key { get; private set; }
        public object name { get; private set; }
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

        public InjectionBinding ToName(object name)
        {
            if (table != null)
            {
                table.Remove((key, this.name));
                table[(key, name)] = this;
            }
            this.name = name;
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

        private readonly Dictionary<(Type, object), InjectionBinding> bindings = new Dictionary<(Type, object), InjectionBinding>();
        private readonly Dictionary<(Type, object), InjectionBinding> crossContext;

        internal InjectionBinder(Dictionary<(Type, object), InjectionBinding> crossContext)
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
            if (bindings.ContainsKey((type, null)) || (crossContext.TryGetValue((type, null), out shared) && shared.owner == this))
            {
                throw new InjectionException("Binding conflict: " + type + " is already bound (use ReBind to replace it).");
            }
            InjectionBinding binding = new InjectionBinding(this, type, bindings);
            bindings[(type, null)] = binding;
            return binding;
        }

        public InjectionBinding ReBind<T>()
        {
            Unbind(typeof(T));
            return Bind(typeof(T));
        }

        /// <summary>Removes this context's binding for the key, cross-context ones included.</summary>
        public void Unbind(Type type, object name = null)
        {
            InjectionBinding shared;
            bindings.Remove((type, name));
            if (crossContext.TryGetValue((type, name), out shared) && shared.owner == this)
            {
                crossContext.Remove((type, name));
            }
        }

        public InjectionBinding GetBinding(Type type, object name = null)
        {
            InjectionBinding binding;
            if (bindings.TryGetValue((type, name), out binding) || crossContext.TryGetValue((type, name), out binding))
            {
                return binding;
            }
            return null;
        }

        public T GetInstance<T>(object name = null)
        {
            return (T)GetInstance(typeof(T), name);
        }

        public object GetInstance(Type type, object name = null)
        {
            return Resolve(type, name, null);
        }

        /// <summary>Fills the target's [Inject] members from the bindings, then calls its [PostConstruct] methods.</summary>
        public void Inject(object target)
        {
            Inject(target, null);
        }

        /// <summary>As Inject; unnamed members whose type is a key of <paramref name="values"/> get that value instead.</summary>
        internal void Inject(object target, Dictionary<Type, object> values)
        {
            injected.AddOrUpdate(target, null);
            Plan plan = PlanFor(target.GetType());
            foreach (Point point in plan.points)
            {
                object value;
                if (point.name != null || values == null || !values.TryGetValue(point.type, out value))
                {
                    value = Resolve(point.type, point.name, target.GetType().Name + "." + point.member.Name);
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
            (Type, object) key = (binding.key, binding.name);
            binding.table.Remove(key);
            if (crossContext.TryGetValue(key, out existing) && existing.owner != this)
            {
                binding.table = null;
                return;
            }
            crossContext[key] = binding;
            binding.table = crossContext;
        }

        private object Resolve(Type type, object name, string injectee)
        {
            InjectionBinding binding = GetBinding(type, name);
            if (binding == null)
            {
                throw new InjectionException("No binding for " + type + (name != null ? " named " + name : "")
                    + (injectee != null ? ", needed by " + injectee : "") + ".");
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
                    InjectAttribute inject = member.GetCustomAttribute<InjectAttribute>(false);
                    if (inject != null && seen.Add(member.Name))
                    {
                        PropertyInfo property = member as PropertyInfo;
                        Type memberType = property != null ? property.PropertyType : ((FieldInfo)member).FieldType;
                        plan.points.Add(new Point { member = member, type = memberType, name = inject.name });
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
            public object name;
        }
    }
}
