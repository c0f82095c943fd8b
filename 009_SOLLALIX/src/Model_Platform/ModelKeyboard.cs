/*
 * Keyboard and focus queries with neutral answers: each virtual method returns false,
 * sollalix_Key.None or null, and Close does nothing. A derived class must override them to report
 * real keyboard or focus state.
 */
using SOLLALIX.Model_Const;

namespace SOLLALIX.Model_Platform
{
  public class ModelKeyboard
  {
   public virtual bool IsFocusInput()
   {
    return false;
   }

   public virtual bool IsFocusMultLine()
   {
    return false;
   }

   public virtual bool IsKeyAlt()
   {
    return false;
   }
   
   public virtual bool IsKeyControl()
   {
    return false;
   }
    
   public virtual bool IsKeyShift()
   {
    return false;
   }

   public virtual bool SetFocus(ModelControl parElement)
   {
    return false;
   }

   public virtual bool IsFNKey(sollalix_Key parKey)
   {
    return false;
   }

   /// <summary>
   /// Returns the direction key being pressed, or sollalix_Key.None when there is none.
   /// </summary>
   public virtual sollalix_Key IsDirectionKey()
   {
    return sollalix_Key.None;
   }

   public virtual ModelControl FocusElement() => null;

   public virtual T FocusElement<T>() where T : ModelControl => null;

   public void Close()
   {
   
   }
  }
}
