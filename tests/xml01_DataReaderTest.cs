/*
 * NUnit tests call xml01 on xml01_DataReader with an employee ID and compare the returned record,
 * which has nine fields joined by "\t\n"; a last test builds the class in a separate AppDomain
 * that uses none.config.
 */
using System;
using System.Reflection;
using NUnit.Framework;

[TestFixture]
public class xml01_DataReaderTest {

    // tests/rows.sql: A001 has two requests, B002 one with fc_save 0, C003 one with fc_save 7.
    [Test]
    public void NewestRequest()
    {
        // Only A001's newest request is expected, with its seventh field holding the leave type
        // plus status.
        Assert.AreEqual("A001\t\n王經理\t\n2026-12-02\t\n09:00\t\n2026-12-02\t\n12:00\t\n病假 二級ok\t\n*\t\n*", new xml01_DataReader().xml01("A001"));
    }

    [Test]
    public void StatusText()
    {
        StringAssert.EndsWith("\t\n事假 尚未簽核\t\n*\t\n*", new xml01_DataReader().xml01("B002"));
        // For fc_save 7 the status part after the leave type is empty.
        StringAssert.EndsWith("\t\n病假 \t\n*\t\n*", new xml01_DataReader().xml01("C003"));
    }

    [Test]
    public void NoRequest()
    {
        // For an ID with no request, a message fills the second field and "*" pads the remaining
        // seven.
        Assert.AreEqual("X9\t\n無假單資料...\t\n*\t\n*\t\n*\t\n*\t\n*\t\n*\t\n*", new xml01_DataReader().xml01("X9"));
    }

    // Without PersonalConnectionString in the config the constructor throws.
    [Test]
    public void NoConnectionString()
    {
        AppDomainSetup setup = new AppDomainSetup();
        setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
        setup.ConfigurationFile = "none.config";
        AppDomain domain = AppDomain.CreateDomain("none", null, setup);
        // The constructor's exception arrives wrapped, so its message is read from InnerException.
        Exception e = Assert.Throws<TargetInvocationException>(() => domain.CreateInstance("Personal", "xml01_DataReader"));
        StringAssert.Contains("PersonalConnectionString", e.InnerException.Message);
        AppDomain.Unload(domain);
    }

}
