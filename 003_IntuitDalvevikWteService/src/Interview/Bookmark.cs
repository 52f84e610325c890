using System;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    public enum UnreachableTypes
    {
        UnableToFind,
        MissingFileWithOneCopy,
        MissingCopy
    }

    [SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "intuit:tax:bookmarks")]
    [System.Xml.Serialization.XmlRootAttribute("Bookmarks", Namespace = "intuit:tax:bookmarks", IsNullable = false)]
    public class BookmarksElement
    {
      private BookmarkElement[] bookmarkField;

      /// <remarks/>
      [System.Xml.Serialization.XmlElementAttribute("Bookmark")]
      public BookmarkElement[] Bookmark
      {
        get
        {
          return this.bookmarkField;
        }
        set
        {
          this.bookmarkField = value;
        }
      }

    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "intuit:tax:bookmarks")]
    public class BookmarkElement
    {
      private string titleField;

      private string descriptionField;

      private object itemField;

      private BookmarkTypeElement bookmarkTypeField;

      private bool bookmarkTypeFieldSpecified;

      /// <remarks/>
      public string Title
      {
        get
        {
          return this.titleField;
        }
        set
        {
          this.titleField = value;
        }
      }

      /// <remarks/>
      public string Description
      {
        get
        {
          return this.descriptionField;
        }
        set
        {
          this.descriptionField = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlElementAttribute("EZStepBookmark", typeof(EZStepBookmarkElement))]
      [System.Xml.Serialization.XmlElementAttribute("InterviewBookmark", typeof(InterviewBookmarkElement))]
      public object Item
      {
        get
        {
          return this.itemField;
        }
        set
        {
          this.itemField = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute()]
      public BookmarkTypeElement BookmarkType
      {
        get
        {
          return this.bookmarkTypeField;
        }
        set
        {
          this.bookmarkTypeField = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlIgnoreAttribute()]
      public bool BookmarkTypeSpecified
      {
        get
        {
          return this.bookmarkTypeFieldSpecified;
        }
        set
        {
          this.bookmarkTypeFieldSpecified = value;
        }
      }

      public bool HasContext
      {
        get
        {
          return (Item != null);
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlIgnore]
      public bool Valid
      {
        get
        {
          return myValidStatus;
        }
        set
        {
          myValidStatus = value;
        }
      }

      /// <summary>
      /// Compares two bookmarks and tells if they point to the same place.
      /// </summary>
      /// <param name="obj">object to compare</param>
      /// <returns>true on match</returns>
      public override bool Equals(object obj)
      {
        // If parameter is null return false.
        if (obj == null)
          return false;

        if (ReferenceEquals(this, obj))
          return true;

        if (this.GetType() != obj.GetType())
          return false;

        return this.CompareMembers((BookmarkElement)obj);
      }

      private bool CompareMembers(BookmarkElement bookmark)
      {
        bool passed = true;

        if (this.HasContext != bookmark.HasContext) return false;
        
        if (!this.ContextEquals(bookmark)) return false;

        return passed;
      }

      /// <summary>
      /// Generates a hashcode from the name of the bookmark type
      /// </summary>
      /// <returns>the hashcode</returns>
      public override int GetHashCode()
      {
        string key = this.GetType().ToString();

        return BookmarkHelper.GetHashFromString(key);
      }

      /// <summary>
      /// Compares the bookmark type and the bookmark item of two bookmarks
      /// </summary>
      /// <param name="bookmark">bookmark to compare</param>
      /// <returns>true on match</returns>
      public bool ContextEquals(BookmarkElement bookmark)
      {
        bool passed = true;

        if (bookmark == null) return false;

        if (this.BookmarkType != bookmark.BookmarkType) return false;

        if (this.HasContext) return this.Item.Equals(bookmark.Item);

        return passed;
      }

      public string ToXML()
      {
          System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(BookmarkElement));
          StringBuilder stringBuilder = new StringBuilder();
          System.IO.TextWriter writer = new System.IO.StringWriter(stringBuilder);
          xs.Serialize(writer, this);
          return stringBuilder.ToString();
      }
      private bool myValidStatus = true;

      /// <remarks/>
      [System.Xml.Serialization.XmlIgnore]
      public UnreachableTypes Reason { get; set; }
      
      /// <remarks/>
      [System.Xml.Serialization.XmlIgnore]
      public string Desc { get; set; }

    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "intuit:tax:bookmarks")]
    public class EZStepBookmarkElement
    {
      const int myMultiplier = 89;
      #region Comparison Members

      private string entryPointIdField;

      private string entryPointMapIdField;

      private string formSetIdField;

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute()]
      public string EntryPointId
      {
        get
        {
          return this.entryPointIdField;
        }
        set
        {
          this.entryPointIdField = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute()]
      public string EntryPointMapId
      {
        get
        {
          return this.entryPointMapIdField;
        }
        set
        {
          this.entryPointMapIdField = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute()]
      public string FormSetId
      {
        get
        {
          return this.formSetIdField;
        }
        set
        {
          this.formSetIdField = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlIgnore()]
      public bool IsEnabled { get; set; }
      #endregion

      #region Override of default member implementations

      /// <summary>
      /// Generates a hashcode from the entry point id
      /// </summary>
      /// <returns>the hashcode</returns>
      public override int GetHashCode()
      {
        string key = string.IsNullOrEmpty(EntryPointId) ? "unknown" : this.EntryPointId;

        return BookmarkHelper.GetHashFromString(key);
      }

      
      /// <summary>
      /// Compares two cti bookmarks and tells if they point to the same place. Title not included in check
      /// </summary>
      /// <param name="obj">object to compare</param>
      /// <returns>true on match</returns>
      public override bool Equals(object obj)
      {
        // If parameter is null return false.
        if (obj == null)
          return false;

        if (ReferenceEquals(this, obj))
          return true;

        if (this.GetType() != obj.GetType())
          return false;

        return this.CompareMembers((EZStepBookmarkElement)obj);
      }

      private bool CompareMembers(EZStepBookmarkElement right)
      {
        bool passed = true;
        if (!string.Equals(this.EntryPointMapId, right.EntryPointMapId))
        {
          return false;
        }

        if (!string.Equals(this.EntryPointId, right.EntryPointId))
        {
          return false;
        }

        if (!string.Equals(this.FormSetId, right.FormSetId))
        {
          return false;
        }
        
        return passed;
      }
      #endregion
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "intuit:tax:bookmarks")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FormFieldElement
    {
      private string identifierField;

      private int copyField;

      private bool copyFieldSpecified;

      private bool isMultiCopyField;

      private string parentTopicField;

      private string valueField;

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute()]
      public string Identifier
      {
        get
        {
          return this.identifierField;
        }
        set
        {
          this.identifierField = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute()]
      public int Copy
      {
        get
        {
          return this.copyField;
        }
        set
        {
          this.copyField = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlIgnoreAttribute()]
      public bool CopySpecified
      {
        get
        {
          return this.copyFieldSpecified;
        }
        set
        {
          this.copyFieldSpecified = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute()]
      public bool IsMultiCopy
      {
        get
        {
          return this.isMultiCopyField;
        }
        set
        {
          this.isMultiCopyField = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute()]
      public string ParentTopic
      {
        get
        {
          return this.parentTopicField;
        }
        set
        {
          this.parentTopicField = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlTextAttribute()]
      public string Value
      {
        get
        {
          return this.valueField;
        }
        set
        {
          this.valueField = value;
        }
      }


      /// <summary>
      /// Compares two cti bookmarks and tells if they point to the same place. Title not included in check
      /// </summary>
      /// <param name="obj">object to compare</param>
      /// <returns>true on match</returns>
      public override bool Equals(object obj)
      {
        // If parameter is null return false.
        if (obj == null)
          return false;

        if(ReferenceEquals(this, obj))
          return true;

        if(this.GetType() != obj.GetType())
          return false;

        return this.CompareMembers((FormFieldElement)obj);
      }

      /// <summary>
      /// Generates a hashcode from the identifier
      /// </summary>
      /// <returns>the hashcode</returns>
      public override int GetHashCode()
      {
        string key = string.IsNullOrEmpty(Identifier) ? "unknown" : this.Identifier;

        return BookmarkHelper.GetHashFromString(key);
      }

      private bool CompareMembers(FormFieldElement right)
      {
        bool passed = true;
        if (!string.Equals(this.Identifier, right.Identifier))
        {
          return false;
        }

        if (this.IsMultiCopy != right.IsMultiCopy)
        {
          return false;
        }

        if(this.IsMultiCopy)
        {
          if(this.CopySpecified != right.CopySpecified)
          {
            return false;
          }

          if(this.CopySpecified)
          {
            if(this.Copy != right.Copy)
            {
              return false;
            }
          }
        }

        if (!string.IsNullOrEmpty(this.ParentTopic))
        {
          if (string.IsNullOrEmpty(right.ParentTopic))
          {
            return false;
          }

          if (!this.ParentTopic.Equals(right.ParentTopic))
          {
            return false;
          }
        }
        else
        {
          if (!string.IsNullOrEmpty(right.ParentTopic))
          {
            return false;
          }
        }

        return passed;
      }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "intuit:tax:bookmarks")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class InterviewContextType
    {

      private FormFieldElement formField;

      private FormFieldElement fieldField;

      private int fileCopyField;

      private bool fileCopyFieldSpecified;

      /// <remarks/>
      public FormFieldElement Form
      {
        get
        {
          return this.formField;
        }
        set
        {
          this.formField = value;
        }
      }

      /// <remarks/>
      public FormFieldElement Field
      {
        get
        {
          return this.fieldField;
        }
        set
        {
          this.fieldField = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute()]
      public int FileCopy
      {
        get
        {
          return this.fileCopyField;
        }
        set
        {
          this.fileCopyField = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlIgnoreAttribute()]
      public bool FileCopySpecified
      {
        get
        {
          return this.fileCopyFieldSpecified;
        }
        set
        {
          this.fileCopyFieldSpecified = value;
        }
      }


      /// <summary>
      /// Generates a hashcode from the form
      /// </summary>
      /// <returns>the hashcode</returns>
      public override int GetHashCode()
      {
        if (Form != null)
        {
          return this.Form.GetHashCode();
        }
        else
        {
          return BookmarkHelper.GetHashFromString("unknown");
        }
      }

      /// <summary>
      /// Compares two cti bookmarks and tells if they point to the same place. Title not included in check
      /// </summary>
      /// <param name="obj">object to compare</param>
      /// <returns>true on match</returns>
      public override bool Equals(object obj)
      {
        // If parameter is null return false.
        if (obj == null)
          return false;

        if(ReferenceEquals(this, obj))
          return true;

        if(this.GetType() != obj.GetType())
          return false;

        return this.CompareMembers((InterviewContextType)obj);
      }

      private bool CompareMembers(InterviewContextType right)
      {
        bool passed = true;

        if ((this.FileCopySpecified == right.FileCopySpecified) && this.FileCopySpecified)
        {
          if (this.FileCopy == right.FileCopy)
            return true;
        }

        if (this.Form != null)
        {
          if (!this.Form.Equals(right.Form))
            return false;
        }
        else
        {
          if (right.Form != null)
            return false;
        }



        return passed;
      }


    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "intuit:tax:bookmarks")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class InterviewBookmarkElement
    {
      private string topicIdField;

      private string formSetIdField;

      private InterviewContextType contextField;

      private int interviewTypeField;

      private bool interviewTypeFieldSpecified;

      /// <remarks/>
      public string TopicId
      {
        get
        {
          return this.topicIdField;
        }
        set
        {
          this.topicIdField = value;
        }
      }

      /// <remarks/>
      public string FormSetId
      {
        get
        {
          return this.formSetIdField;
        }
        set
        {
          this.formSetIdField = value;
        }
      }

      /// <remarks/>
      public InterviewContextType Context
      {
        get
        {
          return this.contextField;
        }
        set
        {
          this.contextField = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute()]
      public int InterviewType
      {
        get
        {
          return this.interviewTypeField;
        }
        set
        {
          this.interviewTypeField = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlIgnoreAttribute()]
      public bool InterviewTypeSpecified
      {
        get
        {
          return this.interviewTypeFieldSpecified;
        }
        set
        {
          this.interviewTypeFieldSpecified = value;
        }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlIgnoreAttribute()]
      public bool IsEFInterview { get; set; }

      public bool HasContext
      {
        get
        {
          return (Context != null);
        }
      }
      public override int GetHashCode()
      {
        string key = string.IsNullOrEmpty(TopicId) ? "unknown" : this.TopicId;

        return BookmarkHelper.GetHashFromString(key);
      }

      public override bool Equals(object obj)
      {
        // If parameter is null return false.
        if (obj == null)
          return false;

        if (ReferenceEquals(this, obj))
          return true;

        if (this.GetType() != obj.GetType())
          return false;

        return this.CompareMembers((InterviewBookmarkElement)obj);
      }

      private bool CompareMembers(InterviewBookmarkElement right)
      {
        bool passed = true;

        if (!string.Equals(this.TopicId, right.TopicId))
        {
          return false;
        }

        if (this.InterviewType != right.InterviewType)
        {
          return false;
        }

        if (!string.Equals(this.FormSetId, right.FormSetId))
        {
          return false;
        }

        if (this.HasContext != right.HasContext)
        {
          return false;
        }

        if (this.HasContext)
        {
          if (!this.Context.Equals(right.Context))
          {
            return false;
          }
        }

        return passed;
      }
      public bool HasTemplateContext
      {
        get
        {
          bool valid = false;

          if (this.HasContext && !String.IsNullOrEmpty(this.FormSetId) && Context.Form != null && !String.IsNullOrEmpty(Context.Form.Identifier))
          {
            valid = true;
          }
          return valid;
        }
      }

      public string TemplateContextUrlEntry
      {
        get
        {
          string contextUrl = null;

          if (this.HasContext)
          {
            contextUrl = this.FormSetId + ":" + this.Context.Form.Identifier;

            if (this.Context.Field != null)
            {
              contextUrl += "." + this.Context.Field.Identifier;
            }
          }

          return contextUrl;
        }
      }

      public bool HasCopyContext
      {
        get
        {
          bool valid = false;

          if (this.HasContext && this.Context.Form != null)
          {
            if (this.Context.Form.IsMultiCopy || (this.Context.Field != null && this.Context.Field.IsMultiCopy))
            {
              if (!String.IsNullOrEmpty(this.FormSetId) &&
                  !String.IsNullOrEmpty(this.Context.Form.Identifier))
              {
                valid = true;
              }
            }
          }
          return valid;
        }
      }

      public string CopyContextUrlEntry
      {
        get
        {
          StringBuilder builder = new StringBuilder();

          if (this.HasContext)
          {
            builder.Append(this.FormSetId);
            builder.Append(':');
            builder.Append(this.Context.Form.Identifier);

            if (this.Context.Form.CopySpecified)
            {
              builder.Append('[');
              builder.Append(this.Context.Form.Copy.ToString());
              builder.Append(']');
            }

            if (this.Context.Field != null)
            {
              builder.Append('.');
              builder.Append(this.Context.Field.Identifier);

              if (this.Context.Field.CopySpecified)
              {
                builder.Append('[');
                builder.Append(this.Context.Field.Copy.ToString());
                builder.Append(']');
              }
            }
            return builder.ToString();
          }
          return null;

        }
      }

      public bool HasAbsoluteContext
      {
        get
        {
          bool valid = false;

          if (this.Context != null)
          {
            valid = !String.IsNullOrEmpty(this.FormSetId) &&
                    this.Context.FileCopySpecified;
          }
          return valid;
        }
      }

      public string AbsoluteContextUrlEntry
      {
        get
        {
          StringBuilder builder = new StringBuilder();

          if (this.Context != null)
          {
            builder.Append(this.FormSetId);
            builder.Append(':');
            builder.Append(this.Context.FileCopy.ToString());

            if (this.Context.Field != null)
            {
              builder.Append('.');
              builder.Append(this.Context.Field.Identifier);

              if (this.Context.Field.CopySpecified)
              {
                builder.Append('[');
                builder.Append(this.Context.Field.Copy.ToString());
                builder.Append(']');
              }
            }
            return builder.ToString();
          }
          return null;
        }
      }
    }
}
