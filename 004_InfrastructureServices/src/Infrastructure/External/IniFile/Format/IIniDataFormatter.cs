/*
 * Contract that turns IniData into text according to a settable IniParserConfiguration.
 */
using IniParser.Model.Configuration;
using IniParser.Model;

namespace Infrastructure.External.IniFile.Format;

public interface IIniDataFormatter
{
	string IniDataToString(IniData iniData);
	IniParserConfiguration Configuration { get; set; }
}
