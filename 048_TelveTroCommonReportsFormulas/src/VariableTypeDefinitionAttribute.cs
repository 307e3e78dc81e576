using System;

namespace TelveTro.Common.Reports.Formulas {
  /// <summary>
  /// Specifies that a variable type exists at a specific index for the <see cref="VariableBase" /> parameters.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class VariableTypeDefinitionAttribute : Attribute {
    /// <summary>
    /// Initializes a new instance of <see cref="VariableTypeDefinitionAttribute"/> with no parameters.
    /// </summary>
    public VariableTypeDefinitionAttribute() {
      // No parameters: the variable is used by name alone.
      LastParameterCanBeMultiple = false;
      ParameterTypes = new Type[0];
    }

    /// <summary>
    /// Initializes a new instance of <see cref="VariableTypeDefinitionAttribute"/> with the passed parameters.
    /// </summary>
    /// <param name="lastParameterCanBeMultiple"><c>true</c> if the last parameter can be used multiple times.  Example would be the MIN
    /// variable that should be MIN(double, double, ... double).</param>
    /// <param name="parameterTypes">Array of types for the parameters.  If <see cref="ParameterItemBase" /> is used as the value, then any
    /// parameter type may be passed as a parameter.  Null is not allowed.</param>
    public VariableTypeDefinitionAttribute(bool lastParameterCanBeMultiple, params Type[] parameterTypes) {
      // Null is rejected; an empty array means the variable takes no parameters.
      if (parameterTypes == null) {
        throw new ArgumentNullException(nameof(parameterTypes));
      }
      LastParameterCanBeMultiple = lastParameterCanBeMultiple;
      ParameterTypes = parameterTypes;
    }

    /// <summary>
    /// Initializes a new instance of <see cref="VariableTypeDefinitionAttribute"/> for one group of parameter types.
    /// </summary>
    public VariableTypeDefinitionAttribute(params Type[] parameterTypeGroup) : this(false, parameterTypeGroup) {
    }

    /// <summary>
    /// Initializes a new instance of <see cref="VariableTypeDefinitionAttribute"/> for one group of parameter types;
    /// when <paramref name="required"/> is false the variable may also be used with no parameters at all.
    /// </summary>
    public VariableTypeDefinitionAttribute(Type[] parameterTypeGroup, bool required = true) : this(false, parameterTypeGroup) {
      Required = required;
    }

    /// <summary>
    /// <see langword="false"/> if the parameters may be left out altogether.
    /// </summary>
    public bool Required { get; private set; } = true;

    /// <summary>
    /// <see langword="true"/> if the last parameter can be used multiple times.  Example would be the MIN
    /// variable that should be MIN(double, double, ... double).
    /// </summary>
    public bool LastParameterCanBeMultiple {
      get;
      private set;
    }

    /// <summary>
    /// Array of types for the parameters.  If <see cref="ParameterItemBase" /> is used as the value, then any
    /// parameter type may be passed as a parameter.
    /// </summary>
    public Type[] ParameterTypes {
      get;
      private set;
    }
  }
}
