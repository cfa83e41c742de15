/*
 * Runs Validation.Validate on an Account whose members carry Required, length, regex and
 * fixed-length attributes. Each failure throws ValidationException, whose message starts with the
 * Caption text or, when captions are off, with the member name. A custom message on the attribute
 * replaces the default text.
 */
using System;
using Origin.Validate;
using Xunit;

namespace Origin.Tests
{
    public class ValidationTests
    {
        public class Account
        {
            [Caption("用户名")]
            [Required]
            public string Name { get; set; }

            [MinLength(6)]
            [MaxLength(8)]
            public string Password { get; set; }

            [Regex(@"^\d+$")]
            public string Code { get; set; }

            /// <summary>
            /// Phone is a field, so fields are validated as well as properties.
            /// </summary>
            [FixedLength(11, "手机号码应为11位。")]
            public string Phone;
        }

        static Account Valid()
        {
            return new Account() { Name = "张三", Password = "123456", Code = "42", Phone = "13800000000" };
        }

        /// <summary>
        /// Passing caption as false makes messages start with the member name instead of the
        /// Caption text, as the two Name cases compare.
        /// </summary>
        static string Message(Account account, bool caption = true)
        {
            return Assert.Throws<ValidationException>(() => new Validation().Validate(account, caption)).Message;
        }

        [Fact]
        public void EachAttributeRejectsWithItsMessage()
        {
            Validation validation = new Validation();
            validation.Validate(Valid());
            validation.Validate(new Account() { Name = "李四", Phone = " " });   // 空值只由 Required 检查

            Account account = Valid();
            // A single space counts as empty for Required.
            account.Name = " ";
            Assert.Equal("用户名不应为空。", Message(account));
            Assert.Equal("Name不应为空。", Message(account, false));

            account = Valid();
            // Five and nine characters fall just outside the 6 to 8 range; Valid's six characters
            // pass.
            account.Password = "12345";
            Assert.Equal("Password长度不应小于6。", Message(account));
            account.Password = "123456789";
            Assert.Equal("Password长度不应超过8。", Message(account));

            account = Valid();
            account.Code = "4a";
            Assert.Equal("Code无法通过正则表达式效检。", Message(account));

            account = Valid();
            account.Phone = "1380000";
            Assert.Equal("手机号码应为11位。", Message(account));

            // A null object is refused with ArgumentNullException instead of being treated as
            // valid.
            Assert.Throws<ArgumentNullException>(() => validation.Validate(null));
        }
    }
}
