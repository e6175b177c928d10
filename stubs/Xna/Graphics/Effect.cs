// Stand-in for the XNA Framework 1.0: effects with their technique, passes, parameters and
// annotations. An effect has one technique of one pass and no parameters; nothing is compiled
// or applied, and parameter values are ignored.

using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics {

  /// <summary>Shader effect</summary>
  public class Effect : IDisposable {

    /// <summary>Initializes a new effect with one technique of one pass and no parameters</summary>
    internal Effect() {
      this.parameters = new EffectParameter[0];
      this.currentTechnique = new EffectTechnique();
    }

    /// <summary>Parameters of the effect</summary>
    public IEnumerable<EffectParameter> Parameters {
      get { return this.parameters; }
    }

    /// <summary>Technique that is used for rendering</summary>
    public EffectTechnique CurrentTechnique {
      get { return this.currentTechnique; }
    }

    /// <summary>Begins rendering with the effect</summary>
    public void Begin() { }

    /// <summary>Ends rendering with the effect</summary>
    public void End() { }

    /// <summary>Disposes the effect (the stand-in holds no graphics memory)</summary>
    public void Dispose() { }

    /// <summary>Parameters of the effect</summary>
    private EffectParameter[] parameters;
    /// <summary>Technique that is used for rendering</summary>
    private EffectTechnique currentTechnique;

  }

  /// <summary>Technique of an effect, made of passes</summary>
  public class EffectTechnique {

    /// <summary>Initializes a new technique with one pass</summary>
    internal EffectTechnique() {
      this.passes = new EffectPass[] { new EffectPass() };
    }

    /// <summary>Passes of the technique</summary>
    public IEnumerable<EffectPass> Passes {
      get { return this.passes; }
    }

    /// <summary>Passes of the technique</summary>
    private EffectPass[] passes;

  }

  /// <summary>Pass of an effect technique</summary>
  public class EffectPass {

    /// <summary>Initializes a new pass</summary>
    internal EffectPass() { }

    /// <summary>Begins rendering with the pass</summary>
    public void Begin() { }

    /// <summary>Ends rendering with the pass</summary>
    public void End() { }

  }

  /// <summary>Parameter of an effect</summary>
  public class EffectParameter {

    /// <summary>Initializes a new parameter without annotations</summary>
    /// <param name="semantic">Semantic of the parameter</param>
    /// <param name="parameterType">Type of the parameter</param>
    internal EffectParameter(string semantic, EffectParameterType parameterType) {
      this.semantic = semantic;
      this.parameterType = parameterType;
      this.annotations = new EffectAnnotationCollection();
    }

    /// <summary>Type of the parameter</summary>
    public EffectParameterType ParameterType {
      get { return this.parameterType; }
    }

    /// <summary>Semantic of the parameter, such as "WORLD"</summary>
    public string Semantic {
      get { return this.semantic; }
    }

    /// <summary>Annotations of the parameter</summary>
    public EffectAnnotationCollection Annotations {
      get { return this.annotations; }
    }

    /// <summary>Sets the parameter to a matrix (ignored by the stand-in)</summary>
    /// <param name="value">New value of the parameter</param>
    public void SetValue(Matrix value) { }

    /// <summary>Sets the parameter to a vector (ignored by the stand-in)</summary>
    /// <param name="value">New value of the parameter</param>
    public void SetValue(Vector3 value) { }

    /// <summary>Sets the parameter to a texture (ignored by the stand-in)</summary>
    /// <param name="value">New value of the parameter</param>
    public void SetValue(Texture value) { }

    /// <summary>Semantic of the parameter</summary>
    private string semantic;
    /// <summary>Type of the parameter</summary>
    private EffectParameterType parameterType;
    /// <summary>Annotations of the parameter</summary>
    private EffectAnnotationCollection annotations;

  }

  /// <summary>Annotations of an effect parameter, by name</summary>
  public class EffectAnnotationCollection {

    /// <summary>Initializes a new, empty annotation collection</summary>
    internal EffectAnnotationCollection() {
      this.annotations = new Dictionary<string, EffectAnnotation>();
    }

    /// <summary>Looks up an annotation by its name</summary>
    /// <param name="name">Name of the annotation</param>
    /// <returns>The annotation, or null if there is none by that name</returns>
    public EffectAnnotation this[string name] {
      get {
        EffectAnnotation annotation;
        this.annotations.TryGetValue(name, out annotation);
        return annotation;
      }
    }

    /// <summary>Annotations by name</summary>
    private Dictionary<string, EffectAnnotation> annotations;

  }

  /// <summary>Annotation of an effect parameter</summary>
  public class EffectAnnotation {

    /// <summary>Initializes a new string annotation</summary>
    /// <param name="value">Value of the annotation</param>
    internal EffectAnnotation(string value) {
      this.value = value;
    }

    /// <summary>Returns the value of the annotation as a string</summary>
    /// <returns>The annotation's value</returns>
    public string GetValueString() {
      return this.value;
    }

    /// <summary>Value of the annotation</summary>
    private string value;

  }

} // namespace Microsoft.Xna.Framework.Graphics
